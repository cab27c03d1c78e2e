using Xunit;
public unsafe class Smoke : TestEnv
{
    [Fact]
    public void Runs()
    {
        Assert.Equal(4, sizeof(void*));
        Assert.Equal(0, Module1.InitializeFileSystem());
        uint h;
        Assert.Equal(0, Module1.ConnectAL_GetTargetHandleFromName(S("Tablet"), &h));
        Assert.Equal(8u, h);
    }
}
