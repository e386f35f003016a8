using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Root of the sphere stats XML. Element names must match these attributes exactly for
/// deserialisation.
/// </summary>
[XmlRoot("CyberSpheresCollection")]
public class CybersphereStatsContainer
{
    [XmlArray("CyberSpheres")]
    [XmlArrayItem("CyberSphere")]
    public List<CyberSphereStats> CyberSphereStatsList = new List<CyberSphereStats>();

    /// <summary>
    /// path is a Resources path without an extension. The call throws if the asset is missing,
    /// because xml is then null.
    /// </summary>
    public static CybersphereStatsContainer Load(string path)
    {
        TextAsset xml = Resources.Load<TextAsset>(path);

        XmlSerializer serializer = new XmlSerializer(typeof(CybersphereStatsContainer));

        StringReader reader = new StringReader(xml.text);

        CybersphereStatsContainer container = serializer.Deserialize(reader) as CybersphereStatsContainer;

        reader.Close();

        return container;
    }
}
