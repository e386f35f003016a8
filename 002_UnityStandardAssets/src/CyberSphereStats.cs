using UnityEngine;
using SmartLocalization;


   /// <summary>
   /// This clas defines statstics relevant to a single type of 
   /// Cyber Sphere. This information is persisted in the XML file. 
   /// </summary>
public class CyberSphereStats  {
	//The index of the type of Cyber Sphere.
	[System.Xml.Serialization.XmlAttribute("CSIndex")]
	public string CSIndex;
	/// <summary>
	/// Tag names must match the XML file; a missing or renamed tag leaves its field at the default
	/// value on load.
	/// </summary>
	[System.Xml.Serialization.XmlElement("Name")]
	public string Name;
	[System.Xml.Serialization.XmlElement("Health")]
	public float Health;
	[System.Xml.Serialization.XmlElement("Speed")]
	public float Speed;
	[System.Xml.Serialization.XmlElement("Product")]
	public string Product;
	[System.Xml.Serialization.XmlElement("Price")]
	public int Price;

}
