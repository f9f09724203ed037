using System;
using LitJson;

/// <summary>
/// A JSON-RPC reply that carries an error; JsonData is the reply.
/// </summary>
public class AfJsonRpcException : Exception
{
	public JsonData JsonData { get; private set; }

	public AfJsonRpcException(JsonData jsonData) : base("JSON-RPC error")
	{
		JsonData = jsonData;
	}
}
