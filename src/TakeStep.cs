/*
 * Wraps a take-step response; BeginStep does all the parsing and provides every accessor.
 */
using UnityEngine;

public class TakeStep : BeginStep {
    public TakeStep(string response) : base(response)
    {}
}
