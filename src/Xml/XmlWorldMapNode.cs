namespace Assets.BelnoFen.Scripts.Xml
{
    /// <summary>
    /// A world map node: its id and the scene of its level.
    /// </summary>
    public class XmlWorldMapNode
    {
        public int Id { get; set; }

        public string Scene { get; set; }
    }
}
