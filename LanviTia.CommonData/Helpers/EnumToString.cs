using System.Reflection;

using LanviTia.CommonData.Attributes;

namespace LanviTia.CommonData.Helpers
{
    public class EnumToString
    {
        /// <summary>
        /// Gives the member's DisplayString text, else its name.
        /// </summary>
        public string GetString(Enum value)
            => value.GetType().GetField(value.ToString())?.GetCustomAttribute<DisplayStringAttribute>()?.Text
               ?? value.ToString();
    }
}
