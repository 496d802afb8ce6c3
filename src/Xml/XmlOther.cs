namespace Assets.BelnoFen.Scripts.Xml
{
    /// <summary>
    /// Static data that is not per language.
    /// </summary>
    public class XmlOther
    {
        public XmlWorldMap WorldMap { get; set; }
    }
}
