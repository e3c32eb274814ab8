using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GhostWorld.DataModel
{
	/// <summary>
	/// Every Instance in the world.
	/// </summary>
	public class ModelSpace : List<Instance>
	{
		static ModelSpace instance = new ModelSpace();
		XmlSerializer serializer = new XmlSerializer(typeof(List<Instance>));

		public static ModelSpace Instance { get { return instance; } }

		/// <summary>
		/// Writes every instance to Content.xaml in the Media folder.
		/// </summary>
		public void Save()
		{
			using (StreamWriter writer = new StreamWriter(Media.GetMediaFilePath("Content.xaml")))
				serializer.Serialize(writer, new List<Instance>(this));
		}

		/// <summary>
		/// Reads a file that Save wrote and makes each instance's element, which joins the world.
		/// </summary>
		public void Load(World world, string path)
		{
			List<Instance> instances;
			using (StreamReader reader = new StreamReader(path))
				instances = (List<Instance>)serializer.Deserialize(reader);
			foreach (Instance i in instances)
				ShapeFactory.Create(i);
		}
	}
}
