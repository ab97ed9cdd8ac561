/*
 * A component that a NodeController works with; GetTypeName gives the name it is listed under.
 */
public interface INodeControllerComponent
{
    string GetTypeName();
}
