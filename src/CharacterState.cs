/// <summary>
/// A character's three phases: on the tee, in the air, landed.
/// </summary>
public enum CharacterState
{
    OnTee,
    InAir,
    Landed
}
