using UnityEngine;

namespace Dordevel.Utility
{
    /// <summary>
    /// Marks a string field as a tag; the inspector's drawer for it is editor-only.
    /// </summary>
    public class TagSelectorAttribute : PropertyAttribute
    {
    }
}
