/*
 * Builds the query strings sent to a score and account server. RequestParams supplies cmd and
 * uuid. Each subclass sets cmd in its constructor, converts its numeric values to strings, and
 * overrides ToString to join key=value pairs with '&'. Only usernames pass through
 * Uri.EscapeDataString; every other value is inserted as is.
 */
using System;
using System.Linq;

public class RequestParams
{
    public string cmd;
    /// <summary>
    /// A field initializer, so uuid is captured when each request is created. A later change to
    /// AFJsonRpc.UUID does not affect requests that already exist.
    /// </summary>
    public string uuid = AFJsonRpc.UUID;
    public string sig;
}

public class InitRequest : RequestParams
{
    public string score;
    public string username;
    public string acc_id;
    public string acc_type;

    /// <summary>
    /// acc_type holds the enum's underlying integer as text; an AuthType whose value is 2 becomes
    /// "2".
    /// </summary>
    public InitRequest(int score, string username, string uid, AuthType atype)
    {
        this.cmd = "init";
        this.score = score.ToString();
        this.username = username;
        this.acc_id = uid;
        this.acc_type = ((int)atype).ToString();
    }

    /// <summary>
    /// Leaves every field except uuid null. username must be assigned before ToString, because
    /// Uri.EscapeDataString throws ArgumentNullException on null.
    /// </summary>
    public InitRequest()
    {
    }

    public override string ToString()
    {
        // For example, score 150, username "a b" and uid "42" give
        // "cmd=init&uuid=...&score=150&username=a%20b&acc_type=...&acc_id=42". acc_type comes
        // before acc_id, and acc_id is not escaped.
        return string.Format("cmd={0}&uuid={1}&score={2}&username={3}&acc_type={4}&acc_id={5}", new object[] { this.cmd, this.uuid, this.score, Uri.EscapeDataString(this.username), this.acc_type, this.acc_id });
    }
}

public class InitRequestWithouName : RequestParams
{
    string Score;
    /// <summary>
    /// Sends the same "init" command with only uuid and score, with no username or account fields.
    /// </summary>
    public InitRequestWithouName(int score)
    {
        this.cmd = "init";
        this.Score = score.ToString();
    }

    public override string ToString()
    {
        return string.Format("cmd={0}&uuid={1}&score={2}", this.cmd, this.uuid, this.Score);
    }
}

public class SetScoreRequest : RequestParams
{
    string Score;
    public SetScoreRequest(int score)
    {
        this.cmd = "set_score";
        this.Score = score.ToString();
    }

    public override string ToString()
    {
        return string.Format("cmd={0}&uuid={1}&score={2}", this.cmd, this.uuid, this.Score);
    }
}

public class AddScoreRequest : RequestParams
{
    string Score;
    public AddScoreRequest(int score)
    {
        this.cmd = "add_score";
        this.Score = score.ToString();
    }

    public override string ToString()
    {
        return string.Format("cmd={0}&uuid={1}&score={2}", this.cmd, this.uuid, this.Score);
    }
}

public class GetTopRequest : RequestParams
{
    string Count;
    public GetTopRequest(int count)
    {
        this.cmd = "get_top";
        this.Count = count.ToString();
    }

    public override string ToString()
    {
        return string.Format("cmd={0}&uuid={1}&count={2}", this.cmd, this.uuid, this.Count);
    }
}

public class GetAroundRequest : RequestParams
{
    string Count;
    /// <summary>
    /// Unlike the other requests, this one takes cmd from the caller, so one class serves any
    /// command that needs only a count.
    /// </summary>
    public GetAroundRequest(int count, string _cmd)
    {
        this.cmd = _cmd;
        this.Count = count.ToString();
    }

    public override string ToString()
    {
        return string.Format("cmd={0}&uuid={1}&count={2}", this.cmd, this.uuid, this.Count);
    }
}

public class GetScoreRequest : RequestParams
{
    public GetScoreRequest()
    {
        cmd = "get_score";
    }

    public override string ToString()
    {
        return string.Format("cmd={0}&uuid={1}", this.cmd, this.uuid);
    }
}

public class SetUsernameRequest : RequestParams
{
    string Username;
    string IsGPS;
    public SetUsernameRequest(string username,bool isGPS)
    {
        this.cmd = "set_username";
        this.Username = username;
        // The flag is sent as "1" or "0" in the native parameter.
        this.IsGPS = isGPS ? "1":"0";
    }

    public override string ToString()
    {
        return string.Format("cmd={0}&uuid={1}&username={2}&native={3}", new object[] { this.cmd, this.uuid, Uri.EscapeDataString(this.Username), this.IsGPS });
    }
}

public class GetStatisticRequest : RequestParams
{
    public GetStatisticRequest()
    {
        cmd = "get_statistic";
    }

    public override string ToString()
    {
        return string.Format("cmd={0}&uuid={1}", this.cmd, this.uuid);
    }
}

public class GetServersRequest : RequestParams
{
    string game;
    string os;
    string ver;
    /// <summary>
    /// game is fixed to "nardi", and os and ver are sent as platform and version. ToString leaves
    /// out uuid entirely.
    /// </summary>
    public GetServersRequest(string os,string ver)
    {
        this.cmd = "get_servers";
        this.game = "nardi";
        this.os = os;
        this.ver = ver;
    }

    public override string ToString()
    {
        return string.Format("cmd={0}&game={1}&platform={2}&version={3}", new object[] { this.cmd, this.game, this.os, this.ver});
    }
}

public class SetStatisticRequest : RequestParams
{
    string Games;
    string Scores;
    string Wins;
    string Mars;
    string HMars;
    string Koks;
    public SetStatisticRequest(int games, int score, int wins, int mars, int hmars, int koks)
    {
        this.cmd = "set_statistic";
        this.Games = games.ToString();
        this.Scores = score.ToString();
        this.Wins = wins.ToString();
        this.Mars = mars.ToString();
        this.HMars = hmars.ToString();
        this.Koks = koks.ToString();
    }

    public override string ToString()
    {
        // All six counters are packed into the single values parameter. For example, (10, 500, 6,
        // 1, 0, 2) gives values=game:10,score:500,win:6,mars:1,homemars:0,koks:2, with the colons
        // and commas unescaped.
        return string.Format("cmd={0}&uuid={1}&values=game:{2},score:{3},win:{4},mars:{5},homemars:{6},koks:{7}", new object[] { this.cmd, this.uuid, Games, Scores, Wins, Mars, HMars, Koks });
    }
}

public class BindAuthTypeRequest : RequestParams
{
    string UID;
    string AType;
    string Username;

    public BindAuthTypeRequest(string username, string uid, AuthType atype)
    {
        this.cmd = "bind";
        this.UID = uid;
        this.Username = username;
        this.AType = ((int)atype).ToString();
    }

    public override string ToString()
    {
        return string.Format("cmd={0}&uuid={1}&acc_type={2}&acc_id={3}&username={4}", new object[] { this.cmd, this.uuid, this.AType, this.UID, Uri.EscapeDataString(this.Username) });
    }
}

public class UnbindAuthTypeRequest : RequestParams
{
    string UID;
    string AType;
    string Username;

    /// <summary>
    /// The query layout matches BindAuthTypeRequest exactly; only cmd differs.
    /// </summary>
    public UnbindAuthTypeRequest(string username, string uid, AuthType atype)
    {
        this.cmd = "unbind";
        this.UID = uid;
        this.Username = username;
        this.AType = ((int)atype).ToString();
    }

    public override string ToString()
    {
        return string.Format("cmd={0}&uuid={1}&acc_type={2}&acc_id={3}&username={4}", new object[] { this.cmd, this.uuid, this.AType, this.UID, Uri.EscapeDataString(this.Username) });
    }
}
