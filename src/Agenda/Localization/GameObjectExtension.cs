/*
 * Builds a slash-separated path from a GameObject's name and the names of all its ancestors, root
 * first, such as "Canvas/Panel/Label". A null object gives "NULL".
 */
namespace Agenda.Localization {
    using System.Text;
    using UnityEngine;

    public static class GameObjectExtension {
        public static string FullHierarchyName(this GameObject go) {
            if (go == null)
                return "NULL";
            StringBuilder builder = new StringBuilder();
            while (go != null) {
                builder.Insert(0, go.name);
                go = go.transform.parent != null ? go.transform.parent.gameObject : null;
                if (go != null)
                    builder.Insert(0, "/");
            }
            return builder.ToString();
        }
    }
}
