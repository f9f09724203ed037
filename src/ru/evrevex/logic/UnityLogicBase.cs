/*
 * A LogicBase that also serves as IUnityLogic, with an OnUpdate that does nothing until
 * overridden.
 */
namespace ru.evrevex.logic
{
    public class UnityLogicBase : LogicBase, ILogic, IUnityLogic
    {
        public UnityLogicBase()
        {
        }

        public virtual void OnUpdate(params object[] args)
        {
        }
    }
}
