/*
 * Plays a timed splash sequence in one coroutine. It starts two text tweens and fades the screen
 * out through FadeManager. While the screen is hidden, it swaps the first splash group for the
 * second, then fades back in and asks GameLogic to load the main menu. Each wait counts from the
 * previous step, so with the defaults these steps come about 2, 3, 6, 8 and 10.5 seconds after
 * Start.
 */
using System.Collections;
using Advance.Unity.GoTweenExtension;
using Agenda.Gameplay;
using UnityEngine;

namespace Advance.Utilities
{
    public class SplashSceneLoading : MonoBehaviour
    {
        public GameObject ExordiumSplashScreenParent;
        public GameObject GameSplashScreenParent;

        public GoTweenSimpleFloatProperty ExordiumTextTween, GamesTextTween;

        public string MainMenuSceneName = "menu";

        public float InitialDelay = 2.0f;
        public float ExordiumToGamesTextDelay = 1.0f;
        public float FadeManagerFadeOutDelay = 3.0f;
        public float FadeManagerFadeInDelay = 2.0f;
        public float SplashToLoadMainMenuDelay = 2.5f;
        public float LogoToPreMainMenuFadeOut = 1.5f;


        public void Start()
        {
            // The coroutine is started by its name as a string, so renaming the method stops the
            // sequence.
            StartCoroutine("SplashScreenCoroutine");
        }

        IEnumerator SplashScreenCoroutine()
        {
            yield return new WaitForSeconds(InitialDelay);
            ExordiumTextTween.StartTween(null);
            yield return new WaitForSeconds(ExordiumToGamesTextDelay);
            GamesTextTween.StartTween(null);
            yield return new WaitForSeconds(FadeManagerFadeOutDelay);
            FadeManager.Instance.FadeOut();
            yield return new WaitForSeconds(FadeManagerFadeInDelay);
            Destroy(ExordiumSplashScreenParent);
            GameSplashScreenParent.SetActive(true);
            FadeManager.Instance.FadeIn();
            yield return new WaitForSeconds(SplashToLoadMainMenuDelay);
            //Go to main menu
            GameLogic.Instance.LoadMainMenu();

        }
    }
}
