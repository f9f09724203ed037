/*
 * Passes on_set_bg_texture and its arguments to Do as SetTexture; no other event or result is
 * handled.
 */
using ru.evrevex.logic;

public class MainBgAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_set_bg_texture":
            Do("SetTexture", args.Args);
            break;
        }
    }
}
