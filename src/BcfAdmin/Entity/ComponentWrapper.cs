/*
 * Wraps a Component with a separate, settable Name; IfcGuid reads through to the wrapped
 * Component, which starts empty.
 */
namespace BcfAdmin.Entity
{
    public class ComponentWrapper
    {
        public string Name {get; set;}

        public string IfcGuid
        {
            get { return Component.IfcGuid; }
        }

        public Component Component { get; set; }

        public ComponentWrapper()
        {
            Component = new Component();
        }
    }
}
