/// <summary>
/// Pairs a boolean result with an integer socket ID and formats both for logging.
/// </summary>
public class SocketConnectRes
{
	public SocketConnectRes(bool res, int id)
	{
		this.Result = res;
		this.SocketID = id;
	}

	public bool Result { get; set; }

	public int SocketID { get; set; }

	public override string ToString()
	{
		return string.Format("[SocketConnectRes: Result={0}, SocketID={1}]", this.Result, this.SocketID);
	}
}
