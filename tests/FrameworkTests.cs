/*
 * Checks the logic framework on its own, without game code: a controller switching between two
 * states, Do routing a message by its prefix, a global event fanned out to its subscribers, and an
 * assigner calling view methods by name. Recorder states write into one shared list, so a single
 * assertion fixes the order of calls across states.
 */
using System.Collections.Generic;
using ru.evrevex.logic;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    private class Controller : LogicControllerAdvancedBase
    {
    }

    /// <summary>
    /// A state that logs each hook with its first argument; the enter and exit lines also log
    /// Active, so the test sees whether the state counts as active while each hook runs.
    /// </summary>
    private class Recorder : UnityLogicAdvanced
    {
        private readonly List<string> calls;
        private readonly string name;

        public Recorder(string name, List<string> shared)
        {
            this.name = name;
            calls = shared;
        }

        public override void OnEnter(params object[] args) { calls.Add(name + ".OnEnter " + args[0] + " active=" + Active); }
        public override void OnExit(params object[] args) { calls.Add(name + ".OnExit " + args[0] + " active=" + Active); }
        public override void End(params object[] args) { calls.Add("End " + args[0] + " " + args.Length); }
        public override void Btn(params object[] args) { calls.Add("Btn " + args[0]); }
        public override void Mod(params object[] args) { calls.Add("Mod " + args[0]); }
        public override void Socket(params object[] args) { calls.Add("Socket " + args[0]); }
        public override void Response(params object[] args) { calls.Add("Response " + args[0]); }
    }

    private class View : GameComponentBase
    {
        public readonly List<string> calls = new List<string>();

        public void Set(int count, params string[] names) { calls.Add("Set " + count + " " + string.Join(",", names)); }
        public void Pick(string one) { calls.Add("Pick " + one); }
        public void Pick(string one, string two) { calls.Add("Pick " + one + " " + two); }
    }

    [Fact]
    public void SetActiveLogicExitsTheOldStateBeforeTheNewOneEntersWithTheSameArgs()
    {
        List<string> calls = new List<string>();
        Controller controller = new Controller();
        controller.Add("a", new Recorder("a", calls));
        controller.Add("b", new Recorder("b", calls));

        controller.SetActiveLogic("a", "first");
        controller.SetActiveLogic("b", "second");

        // The old state's OnExit gets the new call's args ("second") and already reports inactive,
        // and only then does the new state enter.
        Assert.Equal(new[] { "a.OnEnter first active=True", "a.OnExit second active=False", "b.OnEnter second active=True" }, calls);
        Assert.Same(controller["b"], controller.Active);
        Assert.Same(controller, controller["b"].Parent);
    }

    [Fact]
    public void DoHandsEachMessageToTheHandlerItsPrefixNamesWithTheWholeArgs()
    {
        List<string> calls = new List<string>();
        Recorder logic = new Recorder("a", calls);

        // End receives the full array with the message name included: "end_cards_generate", 1 and
        // 2 give a length of 3.
        logic.Do("end_cards_generate", 1, 2);
        logic.Do("btn_GameContinue");
        logic.Do("mod_btnGamePause");
        logic.Do("socket_server_connect");
        logic.Do("response_jsonrpc");
        // A prefix with no handler is dropped without a call or an exception, so six messages
        // leave five entries.
        logic.Do("unknown_event");

        Assert.Equal(new[] { "End end_cards_generate 3", "Btn btn_GameContinue", "Mod mod_btnGamePause", "Socket socket_server_connect", "Response response_jsonrpc" }, calls);
    }

    [Fact]
    public void DoGlobalEventReachesEverySubscriberWithNameAndArgs()
    {
        Controller controller = new Controller();
        Recorder logic = new Recorder("a", new List<string>());
        controller.Add("a", logic);
        List<string> seen = new List<string>();
        // The sender compared here is the state that raised the event, not the controller it was
        // added to.
        controller.OnGlobalEvent += (sender, args) => seen.Add("1 " + args.EventName + " " + args[0] + " " + (sender == logic));
        controller.OnGlobalEvent += (sender, args) => seen.Add("2 " + args.EventName + " " + args.Args.Length);

        logic.DoGlobalEvent("on_show_canvas", new object[] { "lobby" });

        Assert.Equal(new[] { "1 on_show_canvas lobby True", "2 on_show_canvas 1" }, seen);
    }

    [Fact]
    public void AssignerCallsViewMethodsByNameFoldingTrailingArgsIntoParams()
    {
        GameObject go = new GameObject("views");
        View view = go.AddComponent<View>();
        AssignerBase assigner = go.AddComponent<AssignerBase>();

        assigner.Do("Set", 2, "x", "y");
        // With a "View." prefix the same method is found; a count with no names leaves the joined
        // list empty, hence the trailing space in "Set 0 ".
        assigner.Do("View.Set", 0);
        // Two string arguments select the two-parameter Pick overload.
        assigner.DoMethod("Pick", "one", "two");

        Assert.Equal(new[] { "Set 2 x,y", "Set 0 ", "Pick one two" }, view.calls);
        // The scene is shared by every test, so the views are removed before the next test runs.
        Object.DestroyImmediate(go);
    }
}
