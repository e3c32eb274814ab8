/*
 * Tests of the data model: starting the program fills ModelSpace with this machine, the working
 * directory's entries, a processor counter and the startup content, and the S and L keys save and
 * load it. Each test calls Start.Program first, which clears the shared ModelSpace, so no test
 * sees instances left by another. Instance equality is checked apart from the program.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GhostWorld;
using GhostWorld.DataModel;
using Xunit;

public class DataModelTests
{
	/// <summary>
	/// Relative to the test's working directory. The unreadable-file test leaves a truncated
	/// document here, and the save test presses S before L, so the save test does not depend on
	/// what is left here.
	/// </summary>
	const string Content = @"..\..\Media\Content.xaml";

	[Fact]
	public void StartShowsThisMachine()
	{
		Start.Program();
		Assert.IsType<PanelBox>(ModelSpace.Instance.Single(i => i.Type == "Computer" && i.Name == Environment.MachineName).View);
		// Entries are matched by file name alone, and Single fails if two instances share that
		// name, so a directory holds PanelBox and a file holds Box only while names are unique.
		foreach (string path in Directory.GetFileSystemEntries("."))
			Assert.IsType(Directory.Exists(path) ? typeof(PanelBox) : typeof(Box), ModelSpace.Instance.Single(i => i.Name == Path.GetFileName(path)).View);
		GhostWorld.PerformanceCounter counter = ModelSpace.Instance.OfType<GhostWorld.PerformanceCounter>().Single();
		Assert.Equal("Processor/% Processor Time/_Total", counter.Category + "/" + counter.Counter + "/" + counter.Instance1);
		Assert.IsType<PerformanceBox>(counter.View);
	}

	[Fact]
	public void SaveThenLoadAddsEveryInstanceAgain()
	{
		Start.Program();
		int count = ModelSpace.Instance.Count;
		Start.Press(Keys.S);
		Start.Press(Keys.L);

		// Loading appends rather than replaces: the count doubles, and the loaded half has the
		// same type, name and Guid, in the same order, as the first half.
		Assert.Equal(2 * count, ModelSpace.Instance.Count);
		Assert.All(ModelSpace.Instance, i => Assert.IsAssignableFrom<Element>(i.View));
		var loaded = ModelSpace.Instance.Skip(count).OfType<GhostWorld.PerformanceCounter>().Single();
		Assert.Equal("Processor/% Processor Time/_Total", loaded.Category + "/" + loaded.Counter + "/" + loaded.Instance1);
		Assert.Equal(ModelSpace.Instance.Take(count).Select(i => i.Type + i.Name + i.Guid), ModelSpace.Instance.Skip(count).Select(i => i.Type + i.Name + i.Guid));
	}

	[Fact]
	public void LoadOfAnUnreadableFileLeavesTheWorld()
	{
		Start.Program();
		int count = ModelSpace.Instance.Count;
		File.WriteAllText(Content, "<ArrayOfInstance><Instance>");
		Start.Press(Keys.L);
		Assert.Equal(count, ModelSpace.Instance.Count);
	}

	[Fact]
	public void StartupContentAppearsAndIsNotNeeded()
	{
		Start.Program();
		// The five startup items, sorted by type name; the PerformanceCounter and file entries are
		// left out by the filter.
		Assert.Equal("Airplane Box Composite MenuItem TieFighter", string.Join(" ", ModelSpace.Instance.Where(i => i.View is Airplane || i.View is CompositeElement || i.View is GhostWorld.Menu || i.Type == "Box").Select(i => i.Type).OrderBy(t => t)));
		Assert.IsType<TieFighter>(ModelSpace.Instance.Single(i => i.Type == "TieFighter").View);

		// The finally block puts the file back even when the assertion fails, so later tests still
		// get the startup content.
		File.Move(@"..\..\Media\Startup.xaml", @"..\..\Media\Startup.xaml.moved");
		try
		{
			Start.Program();
			Assert.DoesNotContain(ModelSpace.Instance, i => i.Type == "Composite");
		}
		finally
		{
			File.Move(@"..\..\Media\Startup.xaml.moved", @"..\..\Media\Startup.xaml");
		}
	}

	[Fact]
	public void InstanceIdentityRestsOnTheGuid()
	{
		Instance a = new Instance("File", "a");
		Instance b = new Instance("Directory", "b");
		Assert.NotEqual(a, b);
		// Copying the Guid makes the two instances equal, with equal hash codes, though their type
		// and name differ.
		b.Guid = a.Guid;
		Assert.Equal(a, b);
		Assert.Equal(a.GetHashCode(), b.GetHashCode());
		Assert.False(a.Equals(null));
		Assert.False(a.Equals("a"));
	}
}
