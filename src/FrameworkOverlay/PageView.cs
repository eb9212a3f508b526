using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FrameworkOverlay
{
    /// <summary>
    /// The objects of one overlay page. There are no prefabs: a view makes the texts and buttons
    /// it needs as named children (a button's label is its child Text).
    /// </summary>
    public abstract class PageView : MonoBehaviour
    {
        internal static GameObject AddObject(Transform parent, string name)
        {
            GameObject part = new GameObject(name);
            part.transform.SetParent(parent, false);

            return part;
        }

        internal static T AddPart<T>(Transform parent, string name) where T : Component
        {
            return AddObject(parent, name).AddComponent<T>();
        }

        internal static Button AddButton(Transform parent, string name, string label, UnityAction onPressed)
        {
            Button button = AddPart<Button>(parent, name);
            AddPart<TextMeshProUGUI>(button.transform, "Text").text = label;
            button.onClick.AddListener(onPressed);

            return button;
        }

        /// <summary>
        /// Removes the children of the holder, such as the rows of a list.
        /// </summary>
        internal static void Clear(Transform holder)
        {
            for (int i = 0; i < holder.childCount; ++i)
            {
                GameObject child = holder.GetChild(i).gameObject;
                child.SetActive(false);
                Destroy(child);
            }
        }

        /// <summary>
        /// A list of lines of text under the holder, named Row0, Row1 …
        /// </summary>
        internal static void ShowRows(Transform holder, System.Collections.Generic.List<string> rows)
        {
            Clear(holder);
            for (int i = 0; i < rows.Count; ++i)
            {
                AddPart<TextMeshProUGUI>(holder, "Row" + i).text = rows[i];
            }
        }
    }
}
