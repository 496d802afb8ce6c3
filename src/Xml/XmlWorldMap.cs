using System.Collections.Generic;

namespace Assets.BelnoFen.Scripts.Xml
{
    /// <summary>
    /// The world map's nodes, in file order.
    /// </summary>
    public class XmlWorldMap
    {
        public List<XmlWorldMapNode> Nodes { get; set; }
    }
}
