/*
 * Base prop with a use type, a prop type and an overridable empty Action.
 */
namespace Game
{
    public class PropBase
    {
        public PropUseType UseType = PropUseType.None;
        public PropType Type = PropType.None;

        public virtual void Action()
        {
        }
    }
}
