using System;
using DortaVan.Ecu.Client.Connection.Contract;
using Xunit;

namespace DortaVan.Tests.EcuClient
{
    public class EcuResponseTests
    {
        [Theory]
        [InlineData("000000060001 12F4 62F19041", true)]
        [InlineData("000000050001 12F4 7F2231", false)]
        [InlineData("000001020001 12F4 62F101", true)]
        [InlineData("FF", false)]
        public void SuccessFollowsTheReplyNotTheLengthPrefix(string frameHex, bool expected)
        {
            var frame = Convert.FromHexString(frameHex.Replace(" ", ""));

            Assert.Equal(expected, EcuResponse.DataReceived(frame, Array.Empty<byte>()).Success);
        }
    }
}
