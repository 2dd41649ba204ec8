/*
 * Drives DemoTimeline in the demo scene: states fill at most 30 slots, and each gets a
 * TimelineSetup at index 0 of its action list. Actions are inserted, shifted and deleted inside a
 * list of at most 100, and a signal applies a known state's start position and direction. Gizmos
 * are drawn, and states are locked in TimelineSettings. Door finds the timeline at /Door, and
 * Action adds a fresh TimelineSetup component for use as a plain action.
 */
using Example;
using UnityEngine;
using Xunit;

public class TimelineTests
{
	static DemoTimeline Door(Run run) { return run.Get<DemoTimeline>("/Door"); }

	static MonoBehaviourExt Action(Timeline t)
	{
		return (MonoBehaviourExt)t.gameObject.AddComponent(typeof(TimelineSetup));
	}

	[Fact]
	public void StatesFillFreeSlotsWithASetupAndAreRefusedWhenTheyCannot()
	{
		Run run = new Run("demo");
		DemoTimeline door = Door(run);
		run.Do("send /Door AddState Open");
		// A second state with the same name is refused, and the refusal appears in the run's log.
		Assert.Contains("Door already has state Open", run.Do("send /Door AddState Open"));
		Assert.Contains("\"\" isn't an acceptable state name", run.Do("send /Door AddState"));
		Assert.Equal("Open", door._states[0]);
		TimelineSetup setup = (TimelineSetup)door.GetActions("Open")[0];
		Assert.Equal("Open", setup.ownedByState);
		Assert.Equal(new Vector3(-10, 0, -10), setup.startPosition);
		Assert.True(door.HasState("Open"));
		Assert.True(Timeline.StateExists("Open"));
		Assert.False(Timeline.StateExists("Closed"));

		// Adds s1 to s29, which together with Open fills all 30 slots.
		for (int i = 1; i < 30; i++) door.AddState("s" + i);
		Assert.Contains("Door already has 30 states", run.Do("send /Door AddState Full"));
		// Removing s5 frees slot 5, and one frame later the setup in _actionList5 is gone, which
		// ties slot 5 to that list.
		door.RemoveState("s5");
		run.Do("frames 1");
		Assert.Null(door._actionList5[0]);
		// The next state takes the freed slot 5 and gets a new setup there.
		door.AddState("again");
		Assert.Equal("again", door._states[5]);
		Assert.NotNull(door._actionList5[0]);

		GameObject other = new GameObject("Attic");
		other.AddComponent(typeof(DemoTimeline));
		// Attic is listed before Door even though it was created after it.
		Assert.Equal(new[] { "Attic", "Door" }, System.Array.ConvertAll(Timeline.GetTimelines(), t => t.Name));
	}

	[Fact]
	public void ActionsAreInsertedShiftedAndDeletedWithinTheirList()
	{
		Run run = new Run("demo");
		DemoTimeline door = Door(run);
		MonoBehaviourExt a = Action(door), b = Action(door), c = Action(door);
		// Passing null appends after the last action, and passing a as the third argument places b
		// right after a.
		door.AddActionToState(a, "Open", null);
		door.AddActionToState(c, "Open", null);
		door.AddActionToState(b, "Open", a);
		MonoBehaviourExt[] list = door.GetActions("Open");
		// Index 0 holds the state's setup, so the added actions start at index 1.
		Assert.Equal(new[] { a, b, c }, new[] { list[1], list[2], list[3] });
		// Shifting the first action left or the last one right leaves it where it is; index 0
		// stays with the setup.
		door.ShiftLeft("Open", a);
		Assert.Same(a, list[1]);
		door.ShiftRight("Open", c);
		Assert.Same(c, list[3]);
		door.ShiftRight("Open", a);
		Assert.Same(b, list[1]);
		Assert.Same(a, list[2]);
		// DeleteAction closes the gap and returns the action now at the deleted place, or the one
		// before it when the deleted action was last.
		Assert.Same(c, door.DeleteAction("Open", a));
		Assert.Same(c, list[2]);
		Assert.Same(b, door.DeleteAction("Open", c));
		Assert.Null(list[2]);
		MonoBehaviourExt d = Action(door);
		// Filling indices 2 to 99 by hand leaves no free entry in the 100-entry list.
		for (int i = 2; i < 100; i++) list[i] = d;
		Assert.Contains("already has 100 (max) actions", Run.Log(() => door.AddActionToState(b, "Open", null)));
	}

	[Fact]
	public void SignalsApplyTheSetupOfAKnownState()
	{
		Run run = new Run("demo");
		DemoTimeline door = Door(run);
		// Before any state is added, both start values are zero.
		Assert.Equal(Vector3.zero, door.GetStartPosition());
		Assert.Equal(Vector3.zero, door.GetStartDirection());
		door.AddState("Open");
		door.SetStartPosition(new Vector3(1, 2, 3), "Open");
		door.SetStartDirection(new Vector3(1, 0, 0), true, "Open");
		// Closed was never added, so the signal leaves currentState empty and the transform
		// unmoved.
		door.Signal(this, "Closed");
		Assert.Equal("", door.currentState);
		door.Signal(this, "Open");
		Assert.Equal("Open", door.currentState);
		Assert.Equal(new Vector3(1, 2, 3), door.transform.position);
		Assert.Equal(new Vector3(1, 0, 0), door.transform.forward);
		Assert.Equal(new Vector3(1, 2, 3), door.GetStartPosition());
		// Points are taken through the transform the timeline had when it started.
		Assert.Equal(new Vector3(-9, 0, -10), door.TransformPoint(new Vector3(1, 0, 0)));
		// Gizmos.drawn records each draw call as text, and clearing it first keeps only this
		// call's output.
		Gizmos.drawn.Clear();
		door.OnDrawGizmos();
		Assert.Equal("icon (1.0, 2.0, 3.0) Timeline.png", Gizmos.drawn[0]);
		// The line runs three units along the start direction: from (1, 2, 3) to (4, 2, 3).
		Assert.Equal("line (1.0, 2.0, 3.0) (4.0, 2.0, 3.0)", Gizmos.drawn[1]);
		Assert.Equal("icon (1.0, 2.0, 3.0) TimelineStart.png", Gizmos.drawn[2]);
	}

	[Fact]
	public void SettingsLockEachStateOnce()
	{
		TimelineSettings settings = (TimelineSettings)ScriptableObject.CreateInstance(typeof(TimelineSettings));
		settings.LockState("Open");
		// Locking a state twice keeps one entry, and unlocking a name that was never locked
		// changes nothing.
		settings.LockState("Open");
		settings.LockState("Shut");
		Assert.Equal(new[] { "Open", "Shut" }, settings.lockedStates);
		settings.UnlockState("Open");
		settings.UnlockState("Gone");
		Assert.False(settings.IsStateLocked("Open"));
		Assert.Equal(new[] { "Shut" }, settings.lockedStates);
	}
}
