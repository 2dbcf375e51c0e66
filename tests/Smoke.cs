using System;
using Xunit;

public class Smoke
{
    [Fact]
    public void Is32Bit() => Assert.Equal(4, IntPtr.Size);
}
