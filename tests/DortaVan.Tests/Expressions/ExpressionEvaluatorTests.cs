using System;
using DortaVan.Expressions;
using Xunit;

namespace DortaVan.Tests.Expressions
{
    public class ExpressionEvaluatorTests
    {
        private readonly ExpressionEvaluator _evaluator = new ExpressionEvaluator();

        [Theory]
        [InlineData("ToUInt16(x, 1)", (ushort)0x1234)]
        [InlineData("ToInt16(x, 2) * 2", -476)]
        [InlineData("ToUInt32(x, 0)", 0xFF123400u)]
        public void ByteFunctionsReadTheInput(string expression, object expected)
        {
            var input = new byte[] { 0x00, 0x34, 0x12, 0xFF };

            Assert.Equal(expected, _evaluator.Evaluate<byte[], object>(expression, input, null));
        }

        [Theory]
        [InlineData("StartsWith(x, 'N55') && EndsWith(x, 'B30')", true)]
        [InlineData("Contains(x, 'S55')", false)]
        public void TextFunctionsTestTheInput(string expression, bool expected)
        {
            Assert.Equal(expected, _evaluator.Evaluate(expression, "N55B30", !expected));
        }

        [Fact]
        public void UnknownFunctionIsRefused()
        {
            Assert.Throws<NotImplementedException>(() => _evaluator.Evaluate<int, object>("Foo(x)", 1, null));
        }

        [Fact]
        public void NoExpressionGivesTheDefault()
        {
            Assert.Equal(7.5, _evaluator.Evaluate("", 3, 7.5));
        }
    }
}
