/*
 * Wraps an attack-step response; BeginStep does all the parsing and provides every accessor.
 */
using UnityEngine;

public class AttackStep : BeginStep {

    public AttackStep(string response) : base(response)
    {}
}
