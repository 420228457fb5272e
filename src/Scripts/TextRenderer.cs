/*
 * Finds the text property by reflection so one class can set text on any component type. The
 * component and property found are kept for later reads and writes.
 */
using System.Reflection;
using UnityEngine;

namespace ValbeTia.Utils
{
    /// <summary>
    /// Writes a string to whichever text component an object carries (UI Text, TextMesh, tk2dTextMesh,
    /// EasyFontTextMesh, TextMeshPro): the first component with a string property "text" or "Text".
    /// </summary>
    public class TextRenderer
    {
        public Component textComponent;
        private PropertyInfo textProperty;

        public TextRenderer()
        {
        }

        public TextRenderer(GameObject target)
        {
            SetTextComponent(target);
        }

        public void SetTextComponent(GameObject target)
        {
            // Clearing first means a target with no text component leaves the renderer empty, not
            // pointing at the previous one.
            textComponent = null;
            textProperty = null;
            foreach (Component component in target.GetComponents<Component>())
            {
                PropertyInfo property = FindTextProperty(component);
                if (property != null)
                {
                    textComponent = component;
                    textProperty = property;
                    // Components are checked in GetComponents order, so the first match wins.
                    return;
                }
            }
        }

        public string text
        {
            // With no component found, reads give null and writes are ignored.
            get { return textComponent == null ? null : (string)textProperty.GetValue(textComponent); }
            set
            {
                if (textComponent != null)
                    textProperty.SetValue(textComponent, value);
            }
        }

        private static PropertyInfo FindTextProperty(Component component)
        {
            foreach (string name in new[] { "text", "Text" })
            {
                PropertyInfo property = component.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                // Only a public, writable string property qualifies, and "text" is tried before
                // "Text".
                if (property != null && property.PropertyType == typeof(string) && property.CanWrite)
                    return property;
            }
            return null;
        }
    }
}
