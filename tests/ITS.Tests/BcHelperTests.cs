/*
 * Tests the block helpers end to end on real files. Blocks are saved as .bcf files under
 * Save\blocks, the fifty-function MQL4 library text is generated from them and matched against
 * exact expected strings, and the library file in the terminal's libraries folder is rewritten
 * only when that text changes. Small builders (Item, Group, Save, RsiAbove, Function) put together
 * block trees and the expected function text. Every test changes files under the shared current
 * directory, so the class sits in the "cwd" collection, and xUnit runs it one test at a time with
 * the other classes of that collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BConstructor.Helpers.BlockConstr;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Condition;
using CTSModel.Models.Indicators;
using CTSModel.Models.Template;
using Xunit;

namespace ITS.Tests
{
    /// <summary>
    /// User blocks and the MQL4 library generated from them, in a fresh temp folder laid out as a
    /// terminal's data folder (&lt;tmp&gt;\MQL4\Files is the current directory).
    /// </summary>
    [Collection("cwd")]
    public class BcHelperTests : TerminalFolder
    {
        /// <summary>
        /// Folder that holds one .bcf file per saved block, named after the block's screen name.
        /// </summary>
        readonly string _blocks;
        /// <summary>
        /// Terminal libraries folder where ats.mq4 and lib.ex4 live; the tests check whether it
        /// exists.
        /// </summary>
        readonly string _libraries;

        /// <summary>
        /// Expected text of the RsiAbove indicator: time frame 60, period 14, price 0, and the bar
        /// shift 1 of its settings added after iBarShift.
        /// </summary>
        const string RsiCall = "iRSI(Symbol(),60,14,0,iBarShift(NULL,60, Time[ITS], false)+1)";

        public BcHelperTests()
        {
            _blocks = FileHelper.GetMtFilesDirectoryITS(false) + "Save\\blocks\\";
            _libraries = FileHelper.GetMtLibraresDirectoryITS();
            // The main window lists the user blocks when it starts, which creates Save\blocks.
            BcHelper.GetITSBlocks();
        }

        /// <summary>
        /// A leaf block: its Condition compares it with the next sibling, and its MathType joins it
        /// to the next sibling arithmetically.
        /// </summary>
        static Block Item(Indicator indicator, ConditionType condition = ConditionType.None, MathType math = MathType.None)
        {
            return new Block() { Indicator = indicator, Condition = condition, MathType = math };
        }

        /// <summary>
        /// A container block; its children become one parenthesised expression in the generated
        /// code.
        /// </summary>
        static Block Group(params Block[] items)
        {
            return new Block() { NestedBlock = new ObservableCollection<Block>(items) };
        }

        /// <summary>
        /// Saves as the block constructor and the code editor do.
        /// </summary>
        static void Save(string screenName, Block block)
        {
            block.ScreenName = screenName;
            BcHelper.SaveITSBlock(block, screenName);
        }

        /// <summary>
        /// RSI(H1, 14, close, shift 1) &gt; value, SettingsParam as BCRSI and BCIndicatorValue write them.
        /// </summary>
        static Block RsiAbove(string value)
        {
            // The first item carries the comparison, so the pair yields "(RSI)>(value)".
            return Group(Item(new Rsi() { SettingsParam = "60;14;0;0;0;0;0;0;1;0" }, ConditionType.More),
                Item(new IndicatorValue() { SettingsParam = value }));
        }

        static string Function(int n, string body)
        {
            // Example: Function(5, "false") gives "\nbool block5(int ITS)\n{\n\treturn false;
            // \n}". Code blocks use "\t return" with a space, so they are checked with literal
            // strings instead.
            return $"\nbool block{n}(int ITS)\n{{\n\treturn {body}; \n}}";
        }

        [Fact]
        public void Library_HasTheFunctionOfEachSavedBlockAndFalseForEmptySlots()
        {
            // Saved first, so it takes slot block1; later saves take block2 to block4 in order.
            Save("rsi high", RsiAbove("70"));

            // (MA shifted -2 + Close > ADX) && (RSI < 30.5) || (Open != EMPTY_VALUE), layouts of BCMAverage, BCBars, BCAdx.
            var sum = Group(Item(new MovingAverange() { SettingsParam = "60;14;1;-2;1;0" }, math: MathType.Plus),
                Item(new Bars() { SettingsParam = "60;0;1" }));
            // The comparison sits on the inner group, so "(ma)+(close)" as a whole is compared
            // with ADX.
            sum.Condition = ConditionType.More;
            var first = Group(sum, Item(new Adx() { SettingsParam = "240;1;14;0;1" }));
            // Each group's NextRelationType joins it to the group after it: && here and || after
            // the second group.
            first.NextRelationType = RelationType.And;
            var second = Group(Item(new Rsi() { SettingsParam = "60;14;0;0;0;0;0;0;1;0" }, ConditionType.Less),
                Item(new IndicatorValue() { SettingsParam = "30.5" }));
            second.NextRelationType = RelationType.Or;
            // The two Bars settings give different calls: "60;0;1" yields iClose with shift +1,
            // and "60;1;0" yields iOpen with shift +0.
            var third = Group(Item(new Bars() { SettingsParam = "60;1;0" }, ConditionType.NotEqual), Item(new EmptyValue()));
            Save("trend", Group(first, second, third));

            Save("code", new Block()
            {
                Indicator = new UserIndicator() { Code = "return(Close[ITS]>Open[ITS]);", Methods = "double Mid(int i){return((High[i]+Low[i])/2);}" }
            });

            // A template's custom indicator (path escaped by TPLHelper) as BCUserIndicator writes it:
            // time frame; line; shift; parameter values.
            var custom = new UserIndicator()
            {
                UserName = "MyInd",
                ScreenName = "MyInd",
                Path = "Examples\\\\",
                SettingsParam = "60;1;2;14;close",
                SelectedLine = 1,
                ParamsDictionary = new ObservableCollection<TplDataType>()
                {
                    new TplDataType() { Key = "period", Value = "14" },
                    new TplDataType() { Key = "mode", Value = "close", IsString = true }
                }
            };
            // The path already ends in a doubled backslash, so the generated MQL4 string holds an
            // escaped separator before MyInd. The string parameter is quoted and the numeric one
            // is not.
            Save("custom", Group(Item(custom, ConditionType.More), Item(new IndicatorValue() { SettingsParam = "0" })));

            string text = BcHelper.GetMq4FileITS();

            // Every generated library begins with this property header.
            Assert.StartsWith("\n\n\n#property copyright \"Copyright 2018, Constructor of Trading System\"\n#property library\n", text);
            Assert.Contains(Function(1, "(" + RsiCall + ")>(70)"), text);
            string ma = "iMA(Symbol(),60,14,-2,1,0,iBarShift(NULL,60, Time[ITS], false)+1)";
            string close = "iClose(Symbol(),60,iBarShift(NULL,60, Time[ITS], false)+1)";
            string adx = "iADX(Symbol(),240,14,0,1,iBarShift(NULL,240, Time[ITS], false)+1)";
            string open = "iOpen(Symbol(),60,iBarShift(NULL,60, Time[ITS], false)+0)";
            Assert.Contains(Function(2, "(((" + ma + ")+(" + close + "))>(" + adx + "))&&((" + RsiCall + ")<(30.5))||((" + open + ")!=(EMPTY_VALUE))"), text);
            // Methods of a code block are emitted just before its function, and its Code becomes
            // the body unchanged.
            Assert.Contains("double Mid(int i){return((High[i]+Low[i])/2);}\n\nbool block3(int ITS)\n{\n\t return(Close[ITS]>Open[ITS]); \n}", text);
            Assert.Contains(Function(4, "(iCustom(Symbol(),60,\"Examples\\\\MyInd\",14,\"close\",1,iBarShift(NULL,60, Time[ITS], false)+2))>(0)"), text);
            // Unused slots still get a function that returns false, so the library always defines
            // block1 to block50.
            Assert.Contains(Function(5, "false"), text);
            Assert.Contains(Function(50, "false"), text);
            Assert.Equal(50, Regex.Matches(text, @"bool block\d+\(int ITS\)").Count);
        }

        [Fact]
        public void Library_GivesACodeBlockWithNestedBlocksOneFunction()
        {
            var block = RsiAbove("70");
            // When a block has code, the code wins and its nested RSI condition produces no second
            // function.
            block.Indicator = new UserIndicator() { Code = "return(true);" };
            Save("code", block);

            string text = BcHelper.GetMq4FileITS();

            Assert.Single(Regex.Matches(text, @"bool block1\(int ITS\)"));
            Assert.Contains("bool block1(int ITS)\n{\n\t return(true); \n}", text);
        }

        [Fact]
        public void Envelopes_DeviationKeepsItsPointInAnyCulture()
        {
            // BcEnvelopes order: time frame; bar shift; period; price; line; shift; deviation; method.
            var block = Group(Item(new Envelopes() { SettingsParam = "60;1;14;0;0;0;0.1;0" }, ConditionType.More),
                Item(new IndicatorValue() { SettingsParam = "0" }));
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // ru-RU writes decimals with a comma, so any culture-dependent formatting would turn
            // the 0.1 deviation into 0,1.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
            try
            {
                // With true, the bar shift is the plain number 1. With false, it is counted from
                // the ITS bar through iBarShift, written "+ 1" with a space.
                Assert.Equal("(iEnvelopes(Symbol(),60,14,0,0,0,0.1,1,1))>(0)", BcHelper.CreateStringBlockConection(block, true));
                Assert.Equal("(iEnvelopes(Symbol(),60,14,0,0,0,0.1,1,iBarShift(NULL,60, Time[ITS], false)+ 1))>(0)",
                    BcHelper.CreateStringBlockConection(block, false));
            }
            finally
            {
                // Restored in finally so a failed assert leaves no foreign culture for the next
                // test.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Library_IsWrittenToTheTerminalOnlyWhenItsTextChanged()
        {
            var calls = new List<string>();
            // Both callbacks run, start before end, even when there is no terminal to write to.
            BcHelper.CreateMq4FileITS(() => calls.Add("start"), () => calls.Add("end"));
            Assert.Equal(new[] { "start", "end" }, calls);
            // No terminal: nothing is written.
            Assert.False(Directory.Exists(_libraries));

            Directory.CreateDirectory(_libraries);
            string ats = _libraries + "ats.mq4";
            string ex4 = _libraries + "lib.ex4";
            BcHelper.CreateMq4FileITS(null, null);
            string text = File.ReadAllText(ats);
            Assert.Equal(BcHelper.GetMq4FileITS(), text);
            Assert.Equal(50, Regex.Matches(text, @"bool block\d+\(int ITS\)\n\{\n\treturn false; \n\}").Count);

            // The write time is pushed into the past so that a rewrite of the file would show up
            // as a changed timestamp.
            File.SetLastWriteTimeUtc(ats, new DateTime(2000, 1, 1));
            File.WriteAllText(ex4, "");
            // With no block changed since the last generation, DeleteATSFile returns false and
            // leaves lib.ex4 in place.
            Assert.False(BcHelper.DeleteATSFile());
            BcHelper.CreateMq4FileITS(null, null);
            // The text is unchanged, so the file is not rewritten and keeps its old timestamp.
            Assert.Equal(2000, File.GetLastWriteTimeUtc(ats).Year);
            Assert.True(File.Exists(ex4));

            // Saving a block drops the compiled library; the source changes on the next generation.
            Save("rsi high", RsiAbove("70"));
            Assert.False(File.Exists(ex4));
            File.WriteAllText(ex4, "");
            // After a block save, DeleteATSFile returns true and removes the compiled file.
            Assert.True(BcHelper.DeleteATSFile());
            Assert.False(File.Exists(ex4));
            BcHelper.CreateMq4FileITS(null, null);
            Assert.Contains(Function(1, "(" + RsiCall + ")>(70)"), File.ReadAllText(ats));
        }

        [Fact]
        public void Blocks_TakeTheNextFreeName_AndOnlyUnusedOnesAreDeleted()
        {
            Save("a", RsiAbove("70"));
            Save("b", RsiAbove("75"));
            Save("c", RsiAbove("80"));
            Assert.Equal("block2", BcHelper.GetBlockITS("b").Name);
            // Names are numbered slots: three saved blocks use block1 to block3, so block4 is
            // next.
            Assert.Equal("block4", BcHelper.GetNextNameToSaveITS());

            // Editing a block keeps its name (slot).
            var c = BcHelper.GetBlockITS("c");
            c.NestedBlock[1].Indicator.SettingsParam = "85";
            BcHelper.SaveITSBlock(c, "c");
            c = BcHelper.GetBlockITS("c");
            Assert.Equal("block3", c.Name);
            Assert.Equal("85", c.NestedBlock[1].Indicator.SettingsParam);

            // A new code block saved under an existing block's name takes that block's name (slot).
            Save("a", new Block() { Indicator = new UserIndicator() { Code = "return(true);" } });
            Assert.Equal("block1", BcHelper.GetBlockITS("a").Name);

            // A saved indicator uses block1 as CAddBlock adds it: first of the buy start list,
            // second of the sell end list.
            var collection = new SaveCollection();
            Func<BlockLimit> limit = () => new BlockLimit()
            {
                StartBlock = new Block() { Indicator = new UserIndicator() { Name = "block1", ScreenName = "a" } }
            };
            collection.ConditionLimitBuy.BlockLimitStart.Add(limit());
            // The Adx limit takes position 1 of the sell end list, so the block1 reference there
            // is reported as block No. 2.
            collection.ConditionLimitSell.BlockLimitEnd.Add(new BlockLimit() { StartBlock = new Block() { Indicator = new Adx() } });
            collection.ConditionLimitSell.BlockLimitEnd.Add(limit());
            Assert.True(FileHelper.SaveITSIndicatorFile("ea", collection, FileHelper.GetMtFilesDirectoryITS(false) + "Save\\indicators\\"));

            var saved = FileHelper.GetNestedSettingsListITS();
            // The report gives, for each side, the indicator file, the 1-based position and
            // whether the reference is in the start or end list; a block nobody uses yields two
            // empty strings.
            BcHelper.ConditionCheck(saved, "block1", out string sell, out string buy);
            Assert.Equal("Советник /Save/indicators/ea.its блок № 1 начало \n", buy);
            Assert.Equal("Советник /Save/indicators/ea.its блок № 2 конец \n", sell);
            BcHelper.ConditionCheck(saved, "block2", out sell, out buy);
            Assert.Equal("", buy + sell);

            BcHelper.DeleteBlockITS("b");
            Assert.False(File.Exists(_blocks + "b.bcf"));
            Assert.True(File.Exists(_blocks + "a.bcf"));
            // Deleting "b" frees block2, and the lowest free slot is offered before block4.
            Assert.Equal("block2", BcHelper.GetNextNameToSaveITS());
        }
        [Fact]
        public void ChartTemplate_GivesItsCustomIndicatorsAsSavedUserIndicators()
        {
            // A chart template with a standard indicator and one custom indicator, as the
            // block constructor's "from template" button imports it.
            string tpl = string.Join("\r\n",
                "<chart>", "<window>",
                "<indicator>", "name=Moving Average", "period=14", "</indicator>",
                "<indicator>", "name=Custom Indicator",
                "<expert>", "name=Examples\\Trend Line", "flags=339",
                "<inputs>", "Period=20", "Mode=fast", "</inputs>", "</expert>",
                "style_0=2", "weight_0=1", "color_0=255", "style_1=0", "color_1=4294967295",
                "</indicator>", "</window>", "</chart>");

            // Parse returns the template's indicators; only the custom one ends up among the saved
            // user indicators.
            var imported = BConstructor.Helpers.TPLHelper.Parse(tpl);
            foreach (var indicator in imported)
                BcHelper.SaveUserIndicatorsITS(indicator);

            var user = Assert.Single(FileHelper.GetUserIndicatosITS());
            Assert.Equal("Trend Line", user.ScreenName);
            // The folder prefix of the expert name is kept with its backslash doubled, ready to go
            // into an MQL4 string.
            Assert.Equal("Examples\\\\", user.Path);
            // A numeric input keeps IsString false; "fast" is marked as a string so iCustom will
            // quote it.
            Assert.Equal(new[] { "Period=20:False", "Mode=fast:True" },
                user.ParamsDictionary.Select(t => t.Key + "=" + t.Value + ":" + t.IsString));
            Assert.Equal(1, user.LineCount);
            // Each line reads style/weight/color. Color 4294967295 doesn't fit an int and is read
            // as -1, and a missing weight gives 0.
            Assert.Equal(new[] { "2/1/255", "0/0/-1" }, user.Lines.Select(l => l.Type + "/" + l.Weigth + "/" + l.Color));
        }
    }
}
