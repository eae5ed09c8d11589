/*
 * How a prop is used and what it is.
 */
namespace Game
{
    public enum PropUseType
    {
        None = 0,
    }

    public enum PropType
    {
        None = 0,
    }
}
