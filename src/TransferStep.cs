/*
 * Wraps a transfer-step response; BeginStep does all the parsing and provides every accessor.
 */
using UnityEngine;

public class TransferStep : BeginStep
{
    public TransferStep(string response) : base(response)
    {}
}
