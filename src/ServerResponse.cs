/// <summary>
/// Callback shapes taking an error string and an optional typed response; one returns bool.
/// </summary>
public delegate void OnServerResponse(string httpErr);

public delegate void OnServerResponse<ResponseT>(string httpErr, ResponseT response);

public delegate bool StageServerResponse<ResponseT>(string httpErr, ResponseT response);
