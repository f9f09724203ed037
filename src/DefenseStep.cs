/*
 * Wraps a defense-step response; BeginStep does all the parsing and provides every accessor.
 */
using UnityEngine;

public class DefenseStep : BeginStep {

    public DefenseStep(string response) : base(response)
    {}
}
