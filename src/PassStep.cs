using UnityEngine;

/// <summary>
/// PassStep covers both command 37 and command 38, and parses exactly like BeginStep.
/// </summary>
public class PassStep : BeginStep
{
    public PassStep(string response) : base(response)
    {}
}
