/*
 * Clicking the assigned button spawns the Explosion prefab at this object's position and rotation,
 * then destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirplaneExplode : MonoBehaviour {
	public Button Button;
	public GameObject Explosion;

	// Use this for initialization
	void Start () {
		this.Button.onClick.AddListener(() => DestroyPlane());
	}

    void DestroyPlane() {
    Instantiate(Explosion, transform.position, transform.rotation);
    Destroy(this.gameObject);

    }
}
