/// <summary>
/// Pairs an animation name with the speed PetWalker moves at while that animation loops.
/// </summary>
public class WalkParameter
{
    public WalkParameter(string animName, float speed)
    {
        this.animName = animName;
        this.speed = speed;
    }

    public string animName { get; private set; }
    public float speed { get; private set; }
}
