/*
 * Tests of element creation and movement: ShapeFactory.Create makes the element named by an
 * instance's type and links it to that instance, and World.Move moves each element by its own
 * strategy. Trajectory timing is driven by setting StartTime in seconds from
 * Environment.TickCount, so the tests shift it back instead of waiting. The expected positions
 * agree with a trajectory speed of 30 units per second.
 */
using System;
using System.Linq;
using GhostWorld;
using GhostWorld.DataModel;
using Microsoft.DirectX;
using Xunit;

public class ElementTests
{
	static void Near(Vector3 expected, Vector3 actual)
	{
		// Positions come from clock time as well as elapsed time, so the check allows up to 5
		// units of distance.
		Assert.True((expected - actual).Length() < 5, expected + " but " + actual);
	}

	static Element Follow(Vector3[] legs, float secondsAgo)
	{
		Element e = ShapeFactory.Create(new Instance("File", "path"));
		e.Trajectory.Legs = legs;
		// TickCount is in milliseconds; dividing by 1000 gives seconds, and subtracting secondsAgo
		// starts the trajectory that many seconds in the past.
		e.Trajectory.StartTime = Environment.TickCount / 1000.0f - secondsAgo;
		// One short step makes the element take up its trajectory position.
		World.Singleton.Move(0.02f);
		return e;
	}

	[Fact]
	public void CreateMakesTheElementEachTypeNames()
	{
		Start.Program();
		CompositeElement composite = (CompositeElement)ShapeFactory.Create(new Instance("Composite", "c"));
		// The three children sit at (10, 0, 0), (10, 10, 0) and (10, 10, 10).
		Assert.Equal(new[] { 10f, 0, 0, 10, 10, 0, 10, 10, 10 }, composite.Children.SelectMany(b => new[] { b.Position.X, b.Position.Y, b.Position.Z }));
		Assert.Equal(@"..\..\Media\Computer.dds", ((PanelBox)ShapeFactory.Create(new Instance("Computer", "m"))).TextureFilePath);

		Instance counter = new GhostWorld.PerformanceCounter("PerformanceCounter", "p", "Processor", "% Processor Time", "_Total");
		PerformanceBox first = (PerformanceBox)ShapeFactory.Create(counter);
		PerformanceBox second = (PerformanceBox)ShapeFactory.Create(new GhostWorld.PerformanceCounter("PerformanceCounter", "q", "Processor", "% Processor Time", "_Total"));
		Assert.Equal(new Vector3(100, 10, -100).ToString(), first.Position.ToString());
		// Each further counter box is placed 10 units along X from the one before.
		Assert.Equal(first.Xpos + 10, second.Xpos);
		Assert.Same(first, counter.View);
		Assert.Same(counter, first.Tag);
		Assert.Contains(counter, ModelSpace.Instance);
	}

	[Fact]
	public void WorldMoveMovesEachElementByItsStrategy()
	{
		Start.Program();
		Element file = ShapeFactory.Create(new Instance("Directory", "d"));
		Vector3 target = file.Trajectory.Legs[0];
		// As if made two seconds ago, so after the move it is expected 60 units along the
		// direction of its first leg.
		file.Trajectory.StartTime -= 2;
		Element airplane = ShapeFactory.Create(new Instance("Airplane", "a"));
		Element fighter = ShapeFactory.Create(new Instance("TieFighter", "t"));
		fighter.Position = new Vector3(500, 500, -500);
		fighter.Speed = new Vector3(10, 0, 0);
		Vector3 airplaneAt = airplane.Position;
		Connector connector = (Connector)ShapeFactory.Create(new Instance("Connector", "c"));
		connector.Beginning = airplane;
		connector.End = fighter;
		PerformanceBox box = (PerformanceBox)ShapeFactory.Create(new GhostWorld.PerformanceCounter("PerformanceCounter", "p", "Processor", "% Processor Time", "_Total"));

		World.Singleton.Move(1);
		Vector3 along = target;
		along.Normalize();
		Near(along * 60, file.Position);
		Assert.NotEqual(airplaneAt.ToString(), airplane.Position.ToString());
		// Constant speed (10, 0, 0) for one second moves the fighter 10 units along X.
		Near(new Vector3(510, 500, -500), fighter.Position);
		Assert.Equal(airplane.Position.ToString(), connector.Position.ToString());
		Assert.Equal(fighter.Position.ToString(), connector.EndPosition.ToString());
		box.Render(World.Singleton.Device);
		// M41 is the X translation of the world matrix set while rendering the box.
		Assert.Equal(100 + box.Xpos, World.Singleton.Device.Transform.World.M41);

		// 100 more seconds takes the trajectory past its end, where the element stops exactly at
		// the target.
		file.Trajectory.StartTime -= 100;
		World.Singleton.Move(1);
		Assert.True(file.Trajectory.Complete);
		Assert.Equal(target.ToString(), file.Position.ToString());
	}

	[Fact]
	public void MovingStrategiesRules()
	{
		Start.Program();
		Element e = new Box(World.Singleton, "b");
		e.Position = new Vector3(1000, 200, -300);
		e.Speed = new Vector3(500, 0, 0);
		MovingStrategies.MoveWithinBoxWithConstantSpeed(e, 0.02f);
		// The expected speed is the position after one step, (1000 + 500 × 0.02, 200, -300) =
		// (1010, 200, -300), scaled by -0.02, giving (-20.2, -4, 6).
		Near(new Vector3(-20.2f, -4, 6), e.Speed);

		e.Position = new Vector3(600, 500, -500);
		e.Speed = new Vector3();
		MovingStrategies.MoveAroundBlackHole(e, 0.02f);
		Assert.Equal(new Vector3(-1, 0, 0).ToString(), e.Speed.ToString());

		Vector3[] legs = { new Vector3(0, 0, 0), new Vector3(300, 0, 0), new Vector3(300, 600, 0) };
		// The legs add up to 300 + 600 = 900 units; 15 seconds at 30 per second is 450, 150 units
		// up the second leg.
		Near(new Vector3(300, 150, 0), Follow(legs, 15).Position);
		Element fixedTime = Follow(legs, 0);
		fixedTime.Trajectory.FixedTime = true;
		// With a fixed time of 90 seconds, 45 seconds in is halfway along the 900 units, the same
		// point as above.
		fixedTime.Trajectory.TimeToComplete = 90;
		fixedTime.Trajectory.StartTime -= 45;
		World.Singleton.Move(0.02f);
		Near(new Vector3(300, 150, 0), fixedTime.Position);

		Element repeat = Follow(legs, 0);
		repeat.Trajectory.Repeat = true;
		// 50 seconds at 30 per second is 1500 units, one full 900 plus 600, which is 300 units up
		// the second leg.
		repeat.Trajectory.StartTime -= 50;
		World.Singleton.Move(0.02f);
		Near(new Vector3(300, 300, 0), repeat.Position);
		Assert.False(repeat.Trajectory.Complete);

		// Ten seconds reach 300 of the single 600-unit leg.
		Near(new Vector3(0, 300, 0), Follow(new[] { new Vector3(0, 600, 0) }, 10).Position);
	}
}
