using System.Globalization;
using System.Xml.Linq;

namespace Assets.BelnoFen.GameEngine.Common.Xml
{
    public static class XElementExtensions
    {
        /// <summary>
        /// The element's value as an integer. A missing element or a value that is not a number
        /// throws.
        /// </summary>
        public static int ToInt32(this XElement element)
        {
            return int.Parse(element.Value, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
    }
}
