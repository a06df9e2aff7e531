/// <summary>
/// Interface with two callbacks, OnStartMove and OnEndMove, for implementers to handle.
/// </summary>
public interface GroundMove
{

    void OnStartMove();

    void OnEndMove();
}
