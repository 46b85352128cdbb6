// Stand-in for Prime31's Google in-app billing plugin: this billing stand-in owns nothing and buys nothing.
public static class GoogleIAB
{
    public static void init(string publicKey)
    {
    }

    public static void setAutoVerifySignatures(bool shouldVerify)
    {
    }

    public static void enableLogging(bool shouldEnable)
    {
    }
}
