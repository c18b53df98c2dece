/*
 * An empty public class whose only member is a parameterless constructor; it holds no state.
 */
namespace BrideRel
{
    public class CustomEvents
    {
        public CustomEvents()
        {
        }
    }
}
