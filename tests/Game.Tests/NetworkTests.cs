/*
 * Checks JSONSerializer on a nested model and on a server reply. A round trip must keep escaped
 * quotes, enums written as numbers, null list items, unset fields, arrays and dictionaries, and
 * must serialize back to the same text.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Nyanko;
using Xunit;

public class NetworkTests
{
    public enum Kind { NONE = 0, CAT = 3 }

    public class Part
    {
        public string name;
        public Kind kind;
        public float size;
    }

    public class Island
    {
        public List<Part> parts;
        public Part missing;
        public int[] counts;
        public Dictionary<string, int> stock;
    }

    [Fact]
    public void NestedModelRoundTrips()
    {
        Island island = new Island
        {
            parts = new List<Part> { new Part { name = "a \"b\"", kind = Kind.CAT, size = 1.5f }, null },
            counts = new[] { 1, 2 },
            stock = new Dictionary<string, int> { { "x", 4 } },
        };
        string json = JSONSerializer.Serialize(island);
        Island back = JSONSerializer.Deserialize<Island>(json);

        // The enum goes out as its number, not its name.
        Assert.Contains("\"kind\":3", json);
        Assert.Equal("a \"b\"", back.parts[0].name);
        Assert.Equal(Kind.CAT, back.parts[0].kind);
        Assert.Equal(1.5f, back.parts[0].size);
        Assert.Null(back.parts[1]);
        Assert.Null(back.missing);
        Assert.Equal(new[] { 1, 2 }, back.counts);
        Assert.Equal(4, back.stock["x"]);
        // Serializing the read-back object yields the same text, so field order and number format
        // stay stable.
        Assert.Equal(json, JSONSerializer.Serialize(back));
    }

    [Fact]
    public void ReplyErrorCodeIsRead()
    {
        // As HTTPRequest2 reads a reply: unescaped, then deserialized into its model.
        string reply = "{\"error\":[\"201\",\"lack of gold\"],\"my\":{\"id\":7,\"gold\":30},\"useRubyCount\":50}";
        // GetErrorCode turns the "error" array into an ErrorCode, and a reply with no "error" at
        // all gives NON_ERROR.
        CheckRubyModel result = JSONSerializer.Deserialize<CheckRubyModel>(Regex.Unescape(reply));

        Assert.Equal(ErrorCode.ERR_GOLD_LACK_GOLD, result.GetErrorCode());
        Assert.Equal(30, result.my.gold);
        Assert.Equal(ErrorCode.NON_ERROR, JSONSerializer.Deserialize<CheckRubyModel>("{\"my\":{\"gold\":1}}").GetErrorCode());
    }
}
