/// <summary>
/// Request protocol codes, followed by numeric error and result codes.
/// </summary>
public enum Protocol
{
    Test = 0,
    AddUser = 1,
    Downlode = 100,
    Login = 101,
}

public enum Error 
{
    RuntimeException = -1,
    None=0,
    success = 200,
    notFound = 404,
    unknown = 500,
    crypto = 800,
    nodata = 900,
}
