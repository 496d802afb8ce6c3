using System.IO;
using System.Linq;
using System.Xml.Linq;
using Assets.BelnoFen.Scripts.Helpers;

namespace Assets.BelnoFen.Scripts.Xml
{
    /// <summary>
    /// The game's static data, read once from the XML files in the "Data" folder of the static
    /// data path.
    /// </summary>
    public class XmlDataProvider
    {
        private static XmlDataProvider instance;

        private XmlDataProvider()
        {
            this.XmlOther = new XmlOther
            {
                WorldMap = LoadWorldMap(GetDataFilePath("WorldMap.xml")),
            };
        }

        public static XmlDataProvider Instance
        {
            get { return instance ?? (instance = new XmlDataProvider()); }
        }

        public XmlOther XmlOther { get; private set; }

        public static string GetDataFilePath(string fileName)
        {
            return Path.Combine(PathsHelperUnity.GetStaticDataPathForCurrentPlatform(), "Data", fileName);
        }

        /// <summary>
        /// Each Node element gives a node from its Id and Scene attributes.
        /// </summary>
        private static XmlWorldMap LoadWorldMap(string path)
        {
            var root = XDocument.Load(path).Root;

            return new XmlWorldMap
            {
                Nodes = root.Elements("Node")
                    .Select(node => new XmlWorldMapNode
                    {
                        Id = (int)node.Attribute("Id"),
                        Scene = (string)node.Attribute("Scene"),
                    })
                    .ToList(),
            };
        }
    }
}
