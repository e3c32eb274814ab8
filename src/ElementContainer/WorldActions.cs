using System.Windows.Forms;

namespace GhostWorld.ElementContainer
{
	/// <summary>
	/// The user's actions on the world, by key: C connects the selected, D deselects all, S saves,
	/// L loads, P pauses and resumes drawing.
	/// </summary>
	public class WorldActions
	{
		public void OnKeyDown(object sender, KeyEventArgs e)
		{
			World world = World.Singleton;
			switch (e.KeyCode)
			{
				case Keys.C:
					world.ConnectSelected();
					break;
				case Keys.D:
					world.DeselectAll();
					break;
				case Keys.S:
					world.Save();
					break;
				case Keys.L:
					world.Load();
					break;
				case Keys.P:
					world.Pause = !world.Pause;
					break;
			}
		}
	}
}
