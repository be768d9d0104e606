/*
 * Checks that the loader of tab-separated tables maps columns by the header row. It logs and drops
 * rows with too few columns, skips blank lines and keeps only the first row for a repeated ID.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TableAssetTests
{
    [Fact]
    public void LoadParsesRowsByHeaderAndSkipsWhatItCannotUse()
    {
        string tsv = "ID\tname\tpricemin\tlowcoefficient\n"
            + "1001\t丝绸\t500\t0.5\n"
            + "1002\t茶叶\n"
            + "\n"
            + "1003\t瓷器\tabc\t0.25\n"
            + "1001\t重复\t1\t1\n";
        shopItemDataAsset asset = new shopItemDataAsset();
        string log = Harness.Printed(() => asset.Load(new StringReader(tsv)));

        Assert.Equal(2, asset.values.Count);
        Assert.Equal("丝绸", asset.values[0].name);
        Assert.Equal(500, asset.values[0].pricemin);
        Assert.Equal(0.5f, asset.values[0].lowcoefficient);
        // The 1003 row is kept even though "abc" fails to parse: its pricemin stays 0 while its
        // other columns are still read.
        Assert.Equal(1003, asset.values[1].ID);
        Assert.Equal(0, asset.values[1].pricemin);
        Assert.Equal(0.25f, asset.values[1].lowcoefficient);
        // The indexes map takes an ID to its position in values, so 1003 sits at 1 once the 1002
        // row and the duplicate 1001 are dropped.
        Assert.Equal(1, asset.indexes[1003]);
        Assert.Contains("Not match Line:2", log);
        Assert.Contains("Can't Parse Line:4", log);
    }
}
