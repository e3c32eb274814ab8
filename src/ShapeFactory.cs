/*
 * Builds a scene element for a data-model instance by switching on its Type string, then sets the
 * per-type texture, trajectory or position. It links the instance and the element to each other
 * and inserts the element into World.Singleton. That world must already be built by its device
 * constructor, since every case passes it to the new element. Unknown types, including a null
 * Type, fall back to a folder-textured panel box.
 */
using System;
using Microsoft.DirectX;
using System.Diagnostics;
using GhostWorld.DataModel;

namespace GhostWorld
{
	/// <summary>
	/// creates a 3D object based on the entry in the data source
	/// </summary>
	public class ShapeFactory
	{
		/// <summary>
		/// Shared by all calls: each PerformanceCounter element raises it by 10 before taking it,
		/// so the first gets 60 and the second 70.
		/// </summary>
		static float perfXpos = 50;
		public static Element Create(Instance instance)
		{
			// Uses the origin, and only the Composite case reads the position anyway.
			return Create(instance, new Vector3());
		}

		public static Element Create(Instance instance, Vector3 position)
		{
			Element e = null;

			switch(instance.Type)
			{
				case "WindowSnapshot":
					e = new WindowSnapshot(World.Singleton);
					break;
				case "Composite":
					e = new CompositeElement(World.Singleton);
					// container has children
					CompositeElement com = (CompositeElement)e;
					com.Position = position;
					Box b = new Box(World.Singleton, "First");
					// With position (5,0,0) the three boxes sit at (15,0,0), (15,10,0) and
					// (15,10,10); only the composite itself goes through Insert below.
					b.Position = position + new Vector3(10,0,0);
					com.Children.Add(b);
					b = new Box(World.Singleton, "Second");
					b.Position = position + new Vector3(10,10,0);
					com.Children.Add(b);
					b = new Box(World.Singleton, "Third");
					b.Position = position + new Vector3(10,10,10);
					com.Children.Add(b);
					break;
				case "MenuItem":
					e = new Menu(World.Singleton);
					break;
				case "Airplane":
					e = new Airplane(World.Singleton);
					break;
				case "TieFighter":
					e = new TieFighter(World.Singleton);
					break;
				case "Box":
					e = new Box(World.Singleton, instance.Name);
					break;
				case "Connector":
					e = new Connector(World.Singleton);
					break;
				case "Directory":
					e = new PanelBox(World.Singleton, instance.Name);
                    ((PanelBox)e).TextureFilePath = @"..\..\Media\FolderTexture.dds";
					e.Trajectory = new Trajectory();
					break;
				case "File":
					e = new Box(World.Singleton, instance.Name);
					e.Trajectory = new Trajectory();
					break;
				case "Computer":
					e = new PanelBox(World.Singleton, instance.Name);
					((PanelBox)e).TextureFilePath = @"..\..\Media\Computer.dds";
					break;
				case "Group":
					e = new PanelBox(World.Singleton, instance.Name);
					((PanelBox)e).TextureFilePath = @"..\..\Media\Group.dds";
					break;
				case "Application":
					e = new PanelBox(World.Singleton, instance.Name);
					((PanelBox)e).TextureFilePath = @"..\..\Media\Application.dds";
					break;

				case "Host":
					e = new PanelBox(World.Singleton, instance.Name);
					((PanelBox)e).TextureFilePath = @"..\..\Media\Host.dds";
					break;

				case "ReceivePort":
					e = new PanelBox(World.Singleton, instance.Name);
					((PanelBox)e).TextureFilePath = @"..\..\Media\ReceivePort.dds";
					break;

				case "SendPort":
					e = new PanelBox(World.Singleton, instance.Name);
					((PanelBox)e).TextureFilePath = @"..\..\Media\SendPort.dds";
					break;

				case "Assembly":
					e = new PanelBox(World.Singleton, instance.Name);
					((PanelBox)e).TextureFilePath = @"..\..\Media\Assembly.dds";
					break;

				case "PerformanceCounter":
					e = new PerformanceBox(World.Singleton, instance.Name);
					((PerformanceBox)e).TextureFilePath = @"..\..\Media\Assembly.dds";
					((PerformanceBox)e).Xpos = perfXpos += 10;
					// A fixed spot that ignores the position argument.
					e.Position = new Vector3(100,10,-100);
					break;

				default:
					// A null name is shown as "(null)" so the panel still gets a label.
					e = new PanelBox(World.Singleton, instance.Name!=null?instance.Name:"(null)");
                    ((PanelBox)e).TextureFilePath = @"..\..\Media\FolderTexture.dds";
					break;
			}

			// Tag must be set before Insert, which casts it to Instance and adds it to the model
			// space.
			e.Tag = instance;
			instance.View = e;
			World.Singleton.Insert(e);

			return e;
		}
	}
}
