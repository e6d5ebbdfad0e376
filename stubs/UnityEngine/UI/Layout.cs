// Stand-in for Unity's UnityEngine.UI.HorizontalLayoutGroup: its spacing held, no layout pass.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class HorizontalLayoutGroup : UIBehaviour
    {
        [field: SerializeField] public float spacing { get; set; }

        protected HorizontalLayoutGroup() { }
    }
}
