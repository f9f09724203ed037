/*
 * Wraps an end-of-turn response; BeginStep does all the parsing and provides every accessor.
 */
using UnityEngine;

public class EndTurn : BeginStep
{
    public EndTurn(string response) : base(response)
    {}
}
