using System.Collections.Generic;
using System.Linq;
using MELDENEX.Collections;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        [Fact]
        public void CrossTableKeepsEachCellThroughColumnChanges()
        {
            var table = new CrossTable<string, int, float>();
            table.AddRow("a");
            table.AddColumn(1);
            table.AddColumn(2);
            table.AddRow("b");
            table.AddColumn(3);
            table["a", 1] = 1f;
            table["a", 3] = 3f;
            table["b", 2] = 5f;
            table["b", 3] = 6f;

            Assert.True(table.RemoveColumn(2));

            Assert.Equal(new[] { 1f, 3f }, table.GetRow("a").ToArray());
            Assert.Equal(new[] { 0f, 6f }, table.GetRow("b").ToArray());
            Assert.Equal(4, table.Count);
        }
    }
}
