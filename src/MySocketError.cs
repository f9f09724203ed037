/*
 * Records a failed socket operation as two strings, the operation label and the SocketError enum
 * name, with a readable ToString for logging.
 */
using System.Net.Sockets;

public class MySocketError
{
	public MySocketError(SocketError se, string op)
	{
		this.SocketError = se.ToString();
		this.Operation = op;
	}

	public MySocketError(int errorCode, string op)
	{
		// An integer with no matching enum member formats as its number, while 10061 becomes
		// ConnectionRefused.
		this.SocketError = ((SocketError)errorCode).ToString();
		this.Operation = op;
	}

	public string SocketError { get; set; }

	public string Operation { get; set; }

	public override string ToString()
	{
		return string.Format("[MySocketError: Operation={0}, SocketError={1}]", this.Operation, this.SocketError);
	}
}
