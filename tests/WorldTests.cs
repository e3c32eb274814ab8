/*
 * Tests of the world: startup, frame calls, picking, key actions and device reset, driven through
 * Start, which calls the world's handlers directly. All tests share ModelSpace.Instance and
 * World.Singleton, so parallel runs are turned off and each test starts by clearing the model.
 * Probe records the calls the world makes on an element, in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GhostWorld;
using GhostWorld.DataModel;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.Samples.DirectX.UtilityToolkit;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program's window, which makes the device, the world and its camera, as Main does.
/// </summary>
static class Start
{
	public static GhostWorldForm Program()
	{
		// The model space is shared across tests; clearing it first keeps one test's instances out
		// of the next.
		ModelSpace.Instance.Clear();
		return new GhostWorldForm();
	}

	public static List<T> Elements<T>() where T : Element
	{
		return ModelSpace.Instance.Select(i => i.View).OfType<T>().ToList();
	}

	public static void Click(int x, int y)
	{
		// The lParam packs y into the high 16 bits and x into the low ones: (400, 300) gives 300 ×
		// 65536 + 400 = 19661200.
		World.Singleton.MessageProc(IntPtr.Zero, NativeMethods.WindowMessage.LeftButtonDown, IntPtr.Zero, (IntPtr)((y << 16) | x));
	}

	public static void Press(Keys key)
	{
		World.Singleton.Actions.OnKeyDown(null, new KeyEventArgs(key));
	}
}

/// <summary>
/// Counts what the world asks of its elements.
/// </summary>
class Probe : Element
{
	public List<string> Calls = new List<string>();
	public Probe() : base(World.Singleton) { }
	public override void Move(float elapsedTime) { Calls.Add("Move"); }
	public override void LoadFromFile(Device device) { Calls.Add("Load"); }
	public override void OnLostDevice() { Calls.Add("Lost"); }
	public override void Render(Device device) { Calls.Add("Render"); }
}

public class WorldTests
{
	[Fact]
	public void StartHoldsCameraMarkersAndHierarchyAndRunsFrames()
	{
		Start.Program();
		World world = World.Singleton;
		Probe probe = new Probe();
		world.Insert(probe);

		Assert.Equal(world.CameraGuid, ((Instance)Start.Elements<CameraElement>().Single().Tag).Guid);
		Assert.Equal(4, Start.Elements<GhostWorld.Text>().Count(t => !(t is GhostWorld.Menu)));
		Assert.Contains(ModelSpace.Instance, i => i.Type == "Computer");
		world.Move(0.02f);
		world.OnFrameRender();
		// Load comes before the first Move, and a rendered frame gives one Render.
		Assert.Equal(new[] { "Load", "Move", "Render" }, probe.Calls);
	}

	[Fact]
	public void ClickTogglesTheElementOnThePixelOnly()
	{
		Start.Program();
		Element box = ShapeFactory.Create(new Instance("Box", "target"));
		box.Position = World.StartLookAtPt;

		Start.Click(400, 300);
		Assert.True(box.Selected);
		Start.Click(0, 0);
		// A click on an empty pixel leaves the selection alone; a second click on the box toggles
		// it off.
		Assert.True(box.Selected);
		Start.Click(400, 300);
		Assert.False(box.Selected);
	}

	[Fact]
	public void KeysConnectDeselectAndPause()
	{
		Start.Program();
		Element first = ShapeFactory.Create(new Instance("Box", "first"));
		Element second = ShapeFactory.Create(new Instance("Box", "second"));
		foreach (Element e in Start.Elements<Element>())
			e.Selected = e == first || e == second;

		// C connects the two selected elements, links their instances both ways and clears their
		// selection.
		Start.Press(Keys.C);
		Connector connector = Start.Elements<Connector>().Single();
		Assert.Same(first, connector.Beginning);
		Assert.Same(second, connector.End);
		Assert.Contains((Instance)second.Tag, ((Instance)first.Tag).Relationships);
		Assert.Contains((Instance)first.Tag, ((Instance)second.Tag).Relationships);
		Assert.False(first.Selected || second.Selected);

		second.Selected = true;
		Start.Press(Keys.D);
		Assert.DoesNotContain(Start.Elements<Element>(), e => e.Selected);

		Probe probe = new Probe();
		World.Singleton.Insert(probe);
		// While paused, a rendered frame makes no call on the probe; the second P resumes, so only
		// one Render is recorded.
		Start.Press(Keys.P);
		World.Singleton.OnFrameRender();
		Start.Press(Keys.P);
		World.Singleton.OnFrameRender();
		Assert.Equal(new[] { "Load", "Render" }, probe.Calls);
	}

	[Fact]
	public void ResizeReleasesAndRemakesResourcesAndFramesGoOn()
	{
		GhostWorldForm form = Start.Program();
		Probe probe = new Probe();
		World.Singleton.Insert(probe);

		form.ClientSize = new Size(640, 480);
		World.Singleton.Move(0.02f);
		World.Singleton.OnFrameRender();
		// Resizing gives Lost and then Load again before the next Move and Render.
		Assert.Equal(new[] { "Load", "Lost", "Load", "Move", "Render" }, probe.Calls);
	}
}
