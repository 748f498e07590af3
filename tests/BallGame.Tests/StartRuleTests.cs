/*
 * Checks two start-up rules against small tables written to a temp folder: how
 * DataTable.ReaderPList splits tab-separated lines into keyed rows, and how Globalization.GetWord
 * looks up a text by number. Each test starts a Session, then writes its tables, and deletes the
 * folder at the end.
 */
using System.Collections;
using System.IO;
using Framework.Data;
using UnityEngine;
using Xunit;

// The rules the start rests on: how tables are read and texts looked up.
public class StartRuleTests
{
    // Test-only tables, written to a temp folder that the game's Resources.Load then reads from.
    static readonly string root = Path.Combine(Path.GetTempPath(), "ballgame-start-rules");

    static void UseTables(params string[] nameAndText)
    {
        Directory.CreateDirectory(Path.Combine(root, "TableData"));
        // Arguments come in pairs, file name then text, so an odd count runs past the array's end.
        for (int i = 0; i < nameAndText.Length; i += 2) File.WriteAllText(Path.Combine(root, "TableData", nameAndText[i]), nameAndText[i + 1]);
        EngineHost.ResourcesRoot = root;
    }

    [Fact]
    public void ReaderPListSkipsBlankLinesAndStopsAtAnEmptyKey() => Isolated.Run(typeof(StartRuleTests), nameof(ReaderPList));

    static void ReaderPList()
    {
        new Session();
        UseTables("whole.txt", "1\ta\tb\n\n2\n", "cut.txt", "1\ta\n\tx\n3\tc\n");
        var rows = new Hashtable();
        SerializableTable keep = (cells, key, table) => table.Add(key, string.Join(",", cells.ToArray()));
        // In whole.txt, key 1 keeps cells "a,b", the blank line is skipped and key 2, with no
        // cells, gives "".
        Assert.True(DataTable.ReaderPList("whole.txt", keep, rows));
        Assert.Equal(2, rows.Count);
        Assert.Equal("a,b", rows["1"]);
        Assert.Equal("", rows["2"]);

        rows.Clear();
        // The second line of cut.txt starts with a tab, so its key is empty: reading stops there,
        // returns false and row 3 is never read.
        Assert.False(DataTable.ReaderPList("cut.txt", keep, rows));
        Assert.Equal(new object[] { "1" }, new ArrayList(rows.Keys).ToArray());
        Directory.Delete(root, true);
    }

    [Fact]
    public void GetWordGivesTheTextWithLineBreaksOrEmpty() => Isolated.Run(typeof(StartRuleTests), nameof(GetWord));

    static void GetWord()
    {
        new Session();
        // The text holds a literal backslash-n, which GetWord turns into a real line break; key 8
        // is absent and gives "".
        UseTables("language.txt", "7\tFirst\\nsecond\t第一\\n第二\n");
        Assert.Equal("First\nsecond", Game.Globalization.GetWord(7));
        Assert.Equal("", Game.Globalization.GetWord(8));
        Directory.Delete(root, true);
    }
}
