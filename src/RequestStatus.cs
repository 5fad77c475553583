/// <summary>
/// Where an HTTPRequest is: set up, waiting for the reply, finished, or failed.
/// </summary>
public enum RequestStatus
{
    INIT,
    CONNECTING,
    DONE,
    TIMEOUT,
    ERROR_UNKNOWN,
    ERROR_FATAL,
}
