/// <summary>
/// Declares an interface with no members.
/// </summary>
public interface IEmptyInterface
{
}
