/*
 * Checks that a window snapshot builds a textured pane, can be picked by clicking it, and gets a
 * new buffer with the same vertices after the window is resized.
 */
using System.Drawing;
using System.Reflection;
using GhostWorld;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Xunit;

public class WindowSnapshotTests
{
	static VertexBuffer Pane(WindowSnapshot snapshot)
	{
		// Reads the private vertexBuffer field by reflection, so renaming that field breaks this
		// test.
		return (VertexBuffer)typeof(WindowSnapshot).GetField("vertexBuffer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(snapshot);
	}

	[Fact]
	public void SnapshotPaneIsFilledPickedAndRemadeOnReset()
	{
		GhostWorldForm form = Start.Program();
		WindowSnapshot snapshot = (WindowSnapshot)ShapeFactory.Create(new Instance("WindowSnapshot", "window"));
		VertexBuffer pane = Pane(snapshot);
		CustomVertex.PositionTextured[] v = (CustomVertex.PositionTextured[])pane.Lock(0, 0);
		// The pane spans X from -150 to 0 and Y from 0 to 100, with U running from 1 down to 0
		// across it and V equal to 1 along the bottom edge.
		Assert.Equal("-150 0 1 1, -150 100 1 0, 0 0 0 1, 0 100 0 0", string.Join(", ", System.Array.ConvertAll(v, p => p.X + " " + p.Y + " " + p.Tu + " " + p.Tv)));
		snapshot.Label = "window title";

		// The camera looks straight at the pane's centre, so the click at (400, 300) lands on it
		// and the click at (0, 0) misses.
		World.Singleton.Camera.SetViewParameters(new Vector3(-75, 50, 300), new Vector3(-75, 50, 0));
		Start.Click(0, 0);
		Assert.False(snapshot.Selected);
		Start.Click(400, 300);
		Assert.True(snapshot.Selected);

		// Resizing resets the device, which replaces the buffer; the new one holds the same four
		// vertices.
		form.ClientSize = new Size(640, 480);
		Assert.NotSame(pane, Pane(snapshot));
		Assert.Equal(v, (CustomVertex.PositionTextured[])Pane(snapshot).Lock(0, 0));
	}
}
