/*
 * Generates MQL4 library source from block-constructor files and manages those files on disk.
 * Blocks are read from .bcf files under Save\blocks in the current directory.
 * CreateConditionFunction turns each block into a bool blockN function by walking its nested
 * blocks through CreateStringBlockConection. That walk asks GetIndicatorCall and the per-indicator
 * builders for calls such as iRSI or iMA, built from each block's SettingsParam. CreateMq4File and
 * CreateMq4FileITS put the two header fields in front of that text and write it out. The save and
 * delete methods keep the block files in step with the library, and the Check methods search saved
 * advisers for uses of a block before it is deleted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using CRUD.Core;
using CRUD.Helpers;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Condition;
using CTSModel.Models.Indicators;
using CTSModel.Models.Template;
using Newtonsoft.Json;
using CTSModel.Models.Tralls;
using System.Collections.ObjectModel;

namespace BConstructor.Helpers.BlockConstr
{
    /// <summary>
    /// Static helper. Apart from the Variables list, every method works from disk on each call, so
    /// results reflect the block files at the moment of the call. Two generations in a row, as in
    /// CreateMq4FileITS, each rescan the folder.
    /// </summary>
    public static class BcHelper
    {
        private static List<int> Variables = new List<int>();

        /// <summary>
        ///Генерирует имя для переменной 
        /// </summary>
        private static string VariableNameGenerate()
        {
            string name = "";
            int last = Variables.LastOrDefault();
            name = "a" + (last + 1);
            Variables.Add(last);
            return name;
        }

        /// <summary>
        /// условие блока
        /// </summary>
        /// <param name="condition">перечисление условия</param>
        /// <returns>строковая запись условия</returns>
        private static string GetRelationCondition(ConditionType condition)
        {
            // Maps a comparison to its MQL4 operator text; for example ConditionType.MoreOrEqual
            // yields ">=". ConditionType.None and any unlisted value fall through to the empty
            // string. CreateStringBlockConection only calls this after checking Condition against
            // None.
            switch (condition)
            {
                case ConditionType.Equal:
                    return "==";
                case ConditionType.Less:
                    return "<";
                case ConditionType.LessOrEqual:
                    return "<=";
                case ConditionType.More:
                    return ">";
                case ConditionType.MoreOrEqual:
                    return ">=";
                case ConditionType.NotEqual:
                    return "!=";
            }
            return "";
        }

        /// <summary>
        /// Код блоков целевой системы 
        /// </summary>
        private static string CreateConditionFunction(bool is_cts=true)
        {
            string function = "";
            try
            {
                // is_cts picks the function signature: true gives bool blockN() and false gives
                // bool blockN(int ITS). ITS is the bar index used by the iBarShift expressions
                // that the indicator builders emit when their own is_cts is false.
                List<Block> blocks=null;
                // Both branches read the same Save\blocks folder, because GetBlocks and
                // GetITSBlocks have identical bodies; the flag matters for the emitted text, not
                // for which files are read.
                if (is_cts)
                    blocks = BcHelper.GetBlocks();
                else
                    blocks = BcHelper.GetITSBlocks();
                if (blocks.Count > 0)
                {
                    // Slots run from 1 to 50 and are written in that order. A slot with no
                    // matching block gets a function returning false. A block whose number is
                    // above 50 is never emitted.
                    for (int index = 1; index <= 50; index++)
                    {
                        // A block's slot number is its Name after the first five characters, so
                        // "block7" fills slot 7. A Name shorter than five characters, or a null
                        // Name, throws and sends control to the catch, so one malformed file
                        // empties the whole result. When several blocks share a number, the first
                        // one read wins.
                        Block block = blocks.FirstOrDefault(ft => ft.Name.Substring(5) == index.ToString());

                        if (block != null)
                        {
                            //добавляем код индикатора пользователя
                            if (block.Indicator != null)
                            {
                                // Only a UserIndicator can carry raw code. The cast yields null
                                // for every other indicator type, and such blocks take the chain
                                // path below.
                                UserIndicator indicator = block.Indicator as UserIndicator;
                                if (indicator != null)
                                {
                                    if (indicator.Code != null)
                                    {
                                        if (indicator.Methods != null)
                                        {
                                            // Methods text is placed verbatim at file scope ahead
                                            // of the blockN function, so any declarations it holds
                                            // sit beside the generated function rather than inside
                                            // it.
                                            function += indicator.Methods + "\n";
                                        }
                                        // A user indicator with its own code gets a function whose
                                        // body is that code, and no chained body is added below.
                                        if (is_cts)
                                            function +=
                                    $"\nbool block{index}()\n{{\n\t {indicator.Code} \n}}";
                                        else
                                            function +=
                                    $"\nbool block{index}(int ITS)\n{{\n\t {indicator.Code} \n}}";
                                    }
                                }
                            }

                            // The body comes only from the block's NestedBlock chain, as
                            // CreateStringBlockConection builds it. It is computed even for a
                            // code-carrying user indicator, but in that case it is then discarded.
                            string body = CreateStringBlockConection(block, is_cts);
                            // A function is added only when the chain produced text. A block with
                            // an empty NestedBlock list and no user code therefore contributes no
                            // blockN function for its slot.
                            if (!string.IsNullOrEmpty(body) && (block.Indicator as UserIndicator)?.Code == null)
                            {
                                if (is_cts)
                                    function +=
                               $"\nbool block{index}()\n{{\n\treturn {body}; \n}}";
                                else
                                    function +=
                               $"\nbool block{index}(int ITS)\n{{\n\treturn {body}; \n}}";
                            }
                        }
                        else
                        {
                            if (is_cts)
                                function +=
                            $"\nbool block{index}()\n{{\n\treturn {"false"}; \n}}";
                            else
                                function +=
                            $"\nbool block{index}(int ITS)\n{{\n\treturn {"false"}; \n}}";
                        }
                    }
                }
                else
                {
                    // With no blocks at all, blocks.Count is 0, so i runs from 0 to 49 and emits
                    // block1 to block50, all returning false. This matches what the per-slot loop
                    // would give for an empty folder.
                    for (int i = blocks.Count; i < 50; i++)
                    {
                        if (is_cts)
                            function +=
                            $"\nbool block{i + 1}()\n{{\n\treturn {"false"}; \n}}";
                        else
                            function +=
                            $"\nbool block{i + 1}(int ITS)\n{{\n\treturn {"false"}; \n}}";
                    }
                }
            }
            catch (Exception ex)
            {
                // On any exception the partial text is dropped, so callers write no library.
                System.Windows.Forms.MessageBox.Show(ex.Message);
                function = "";
            }

            return function;
        }
        /// <summary>
        /// Удаляет блок
        /// </summary>
        public static void DeleteBlock(string name)
        {
            // A null or empty name deletes nothing. The file removed is
            // Settings\BlocksConstructor\<name>.set under FileHelper.GetMtFilesDirectory(false).
            // That is a different place from the Save\blocks folder the other block methods use.
            if (!string.IsNullOrEmpty(name))
            {
                string path = FileHelper.GetMtFilesDirectory(false) + "Settings";

                bool exists = Directory.Exists(path + "\\BlocksConstructor");
                if (exists)
                {
                    FileHelper.DeleteSafety(path + "\\BlocksConstructor" + "\\" + name + ".set");
                }
            }
        }

        private static void DeleteITSBlock(string name)
        {
            // Removes Save\blocks\<name>.bcf relative to Environment.CurrentDirectory, so the
            // result depends on the current directory at call time. DeleteBlockITS passes the
            // block's file name here, not its generated blockN Name.
            string path = Environment.CurrentDirectory + @"\Save" + @"\blocks";
            if (Directory.Exists(path))
            {
                FileHelper.DeleteSafety(path + "\\" + name + ".bcf");
            }
        }

        private static string CutPath(string path)
        {
            // Turns a saved adviser path into the form shown in usage reports: a leading slash,
            // then the text FileHelper.GetITSIndicatorDirectory returns, with backslashes replaced
            // by forward slashes. A returned X\Y becomes /X/Y. A null or empty path is shown as a
            // lone "/".
            if (!string.IsNullOrEmpty(path))
            {
                var itsPath="/" + FileHelper.GetITSIndicatorDirectory(path);
                var DirectoryITS= FileHelper.GetMtFilesDirectoryITS(false);
                return itsPath.Replace("\\","/");
            }
            else
            {
                return "/";
            }
        }

        /// <summary>
        /// Checks recursively whether a block tree references the indicator named name. Nested
        /// blocks are checked first and their first non-None result wins. A direct indicator match
        /// gives Indicator. A match found only inside the cancel block is reported as CancelBlock.
        /// </summary>
        private static BlockUsageType GetBlockUsage(Block block,string name)
        {
            //перебираем текущие блоки
            //если есть нестед блок то проверяем их
            //проверка будет рекурсивная 
            BlockUsageType type = BlockUsageType.None;

            if (block != null)
            {
                //проверка
                if (block.NestedBlock != null)
                {
                    // Nested blocks are searched before the block's own indicator. When both
                    // match, the nested result is the one reported, and that may be CancelBlock
                    // rather than Indicator.
                    foreach (var nestedBlock in block.NestedBlock)
                    {
                        BlockUsageType nestedType = GetBlockUsage(nestedBlock,name);
                        if (nestedType != BlockUsageType.None)
                            return nestedType;
                    }
                }
                

                //передали для анализа
                if (block.Indicator != null)
                {
                    // The comparison is an exact, case-sensitive string match on Indicator.Name.
                    if (block.Indicator.Name == name)
                    {
                        return BlockUsageType.Indicator;
                    }
                }

                
               
                    if (block.CancelBlock != null)
                    {
                       // A cancel block that itself contains a cancel match returns CancelBlock rather
                       // than Indicator, so that level is not treated as a hit here. Only Indicator inside
                       // the cancel branch is mapped to CancelBlock.
                       BlockUsageType cancelType= GetBlockUsage(block.CancelBlock, name);
                        if (cancelType == BlockUsageType.Indicator)
                            return BlockUsageType.CancelBlock;
                    }
            }

            // type is never reassigned, so reaching this line always means None.
            return type;

        }

        /// <summary>
        /// Scans every saved adviser's OpenBuy and OpenSell lists for blocks that use name. Each
        /// list holds chains of blocks. Each hit adds one line naming the adviser through CutPath,
        /// the 1-based chain number and the 1-based block number, with a cancel-block marker when
        /// GetBlockUsage reports CancelBlock. For example, a match in the third block of the first
        /// buy chain adds a line with chain 1 and block 3 to buy. Note that sell comes before buy
        /// in the out parameters.
        /// </summary>
        public static void EnterCheck(List<SaveCollection> save,string name,out string sell ,out string buy)
        {
            // Both outputs start empty, so a save list with no hits yields two empty strings,
            // which DeleteBlockITS reads as not in use. A null save list makes the foreach throw.
            buy = "";sell = "";
            foreach (var saveCollection in save)
            {
                //покупки

                if (saveCollection.OpenBuy != null)
                {
                    if (saveCollection.OpenBuy.Count > 0)
                    {
                        for (int i1 = 0; i1 < saveCollection.OpenBuy.Count; i1++)
                        {
                            ObservableCollection<Block> openBuy = saveCollection.OpenBuy[i1];
                            for (int i = 0; i < openBuy.Count; i++)
                            {
                                // GetBlockUsage searches nested and cancel blocks, yet the
                                // reported number is the top-level position i. A hit deep inside a
                                // block is therefore listed under the top-level block that
                                // contains it.
                                var blockUsageType = GetBlockUsage(openBuy[i], name);
                                if (blockUsageType == BlockUsageType.Indicator)
                                {
                                    buy += "Советник "+CutPath(saveCollection.Patn)+" цепочка № " + (i1+1).ToString() + " блок № " + (i+1).ToString() + "\n";
                                    continue;
                                }
                                if (blockUsageType == BlockUsageType.CancelBlock)
                                {
                                    buy += "Советник " + CutPath(saveCollection.Patn) + " цепочка № " + (i1 + 1).ToString() + " блок № " + (i + 1).ToString() + " отменяющий блок \n";
                                    continue;
                                }
                            }
                        }
                    }
                }
                //продажа
                if(saveCollection.OpenSell!=null)
                {
                    if (saveCollection.OpenSell.Count > 0)
                    {
                        for (int i1 = 0; i1 < saveCollection.OpenSell.Count; i1++)
                        {
                            ObservableCollection<Block> openSell = saveCollection.OpenSell[i1];
                            
                            for (int i = 0; i < openSell.Count; i++)
                            {
                                var blockUsageType = GetBlockUsage(openSell[i], name);
                                if (blockUsageType == BlockUsageType.Indicator)
                                {
                                    sell += "Советник " + CutPath(saveCollection.Patn) + " цепочка № " + (i1+1).ToString() + " блок № " + (i+1).ToString() + "\n";
                                    continue;
                                }
                                if (blockUsageType == BlockUsageType.CancelBlock)
                                {
                                    sell += "Советник " + CutPath(saveCollection.Patn) + " цепочка № " + (i1+1).ToString() + " блок № " + (i+1).ToString() + " отменяющий блок \n";
                                    continue;
                                }
                            }
                        }
                    }
                }

                
            }
        }

        /// <summary>
        /// Runs the same scan as EnterCheck over the CloseBuy and CloseSell chains. It uses the
        /// same 1-based chain and block numbering, the same cancel-block marker and the same
        /// sell-then-buy order of out parameters.
        /// </summary>
        public static void ExitCheck(List<SaveCollection> save, string name, out string sell, out string buy)
        {
            // Both outputs start empty, so advisers without close chains contribute nothing and a
            // null save list throws from the foreach.
            buy = "";sell = "";
            foreach (var saveCollection in save)
            {
                //покупки

                if (saveCollection.CloseBuy != null)
                {
                    if (saveCollection.CloseBuy.Count > 0)
                    {
                        for (int i1 = 0; i1 < saveCollection.CloseBuy.Count; i1++)
                        {
                            ObservableCollection<Block> closeBuy = saveCollection.CloseBuy[i1];
                            for (int i = 0; i < closeBuy.Count; i++)
                            {
                                var blockUsageType = GetBlockUsage(closeBuy[i], name);
                                if (blockUsageType == BlockUsageType.Indicator)
                                {
                                    buy += "Советник " + CutPath(saveCollection.Patn) + " цепочка № " + (i1 + 1).ToString() + " блок № " + (i + 1).ToString() + "\n";
                                    continue;
                                }
                                if (blockUsageType == BlockUsageType.CancelBlock)
                                {
                                    buy += "Советник " + CutPath(saveCollection.Patn) + " цепочка № " + (i1 + 1).ToString() + " блок № " + (i + 1).ToString() + " отменяющий блок \n";
                                    continue;
                                }
                            }
                        }
                    }
                }
                //продажа
                if (saveCollection.CloseSell != null)
                {
                    if (saveCollection.CloseSell.Count > 0)
                    {
                        for (int i1 = 0; i1 < saveCollection.CloseSell.Count; i1++)
                        {
                            ObservableCollection<Block> closeSell = saveCollection.CloseSell[i1];
                            
                            for (int i = 0; i < closeSell.Count; i++)
                            {
                                var blockUsageType = GetBlockUsage(closeSell[i], name);
                                if (blockUsageType == BlockUsageType.Indicator)
                                {
                                    sell += "Советник " + CutPath(saveCollection.Patn) + " цепочка № " + (i1+1).ToString() + " блок № " + (i+1).ToString() + "\n";
                                    continue;
                                }
                                if (blockUsageType == BlockUsageType.CancelBlock)
                                {
                                    sell += "Советник " + CutPath(saveCollection.Patn) + " цепочка № " + (i1+1).ToString() + " блок № " + (i+1).ToString() + " отменяющий блок \n";
                                    continue;
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Unlike the entry and exit scans, only each limit's StartBlock indicator is compared,
        /// with no recursion into nested or cancel blocks. Each line carries the 1-based position
        /// in the limit list and a start or end marker instead of a chain number. The order of out
        /// parameters is again sell, then buy.
        /// </summary>
        public static void ConditionCheck(List<SaveCollection> save, string name, out string sell, out string buy)
        {
            buy = "";sell = "";
            foreach (var saveCollection in save)
            {
                //покупки
                //начало
                if (saveCollection.ConditionLimitBuy!=null)
                {
                    if (saveCollection.ConditionLimitBuy.BlockLimitStart.Count > 0)
                    {
                        for (int i1 = 0; i1 < saveCollection.ConditionLimitBuy.BlockLimitStart.Count; i1++)
                        {
                            BlockLimit block = saveCollection.ConditionLimitBuy.BlockLimitStart[i1];
                            if (block.StartBlock != null)
                            {
                                if (block.StartBlock.Indicator != null)
                                {
                                    if (block.StartBlock.Indicator.Name == name)
                                    {
                                        buy += "Советник " + CutPath(saveCollection.Patn) + " блок № " + (i1+1).ToString() + " начало \n";
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }

                if (saveCollection.ConditionLimitBuy != null)
                {
                    //конец
                    if (saveCollection.ConditionLimitBuy.BlockLimitEnd.Count > 0)
                    {
                        // Entries of the end list are matched through their StartBlock too, so
                        // start and end lists are checked in exactly the same way and differ only
                        // in the marker on the reported line.
                        for (int i1 = 0; i1 < saveCollection.ConditionLimitBuy.BlockLimitEnd.Count; i1++)
                        {
                            BlockLimit block = saveCollection.ConditionLimitBuy.BlockLimitEnd[i1];
                            if (block.StartBlock != null)
                            {
                                if (block.StartBlock.Indicator != null)
                                {
                                    if (block.StartBlock.Indicator.Name == name)
                                    {
                                        buy += "Советник " + CutPath(saveCollection.Patn) + " блок № " + (i1+1).ToString() + " конец \n";
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }

                if (saveCollection.ConditionLimitSell!=null)
                {
                    //начало
                    if (saveCollection.ConditionLimitSell.BlockLimitStart.Count > 0)
                    {
                        for (int i1 = 0; i1 < saveCollection.ConditionLimitSell.BlockLimitStart.Count; i1++)
                        {
                            BlockLimit block = saveCollection.ConditionLimitSell.BlockLimitStart[i1];
                            if (block.StartBlock != null)
                            {
                                if (block.StartBlock.Indicator != null)
                                {
                                    if (block.StartBlock.Indicator.Name == name)
                                    {
                                        sell += "Советник " + CutPath(saveCollection.Patn) + " блок № " + (i1+1).ToString() + " начало \n";
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
                if (saveCollection.ConditionLimitSell!=null)
                {
                    if (saveCollection.ConditionLimitSell.BlockLimitEnd.Count > 0)
                    {
                        for (int i1 = 0; i1 < saveCollection.ConditionLimitSell.BlockLimitEnd.Count; i1++)
                        {
                            BlockLimit block = saveCollection.ConditionLimitSell.BlockLimitEnd[i1];
                            if (block.StartBlock != null)
                            {
                                if (block.StartBlock.Indicator != null)
                                {
                                    if (block.StartBlock.Indicator.Name == name)
                                    {
                                        sell += "Советник "+CutPath(saveCollection.Patn)+" блок № " + (i1+1).ToString() + " конец \n";
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }

       
        /// <summary>
        /// Compares each trailing-stop entry's StartBlock.Name itself with name, not the name of an
        /// indicator inside it. Here name must be the block's Name, such as "block3", which is what
        /// DeleteBlockITS passes to every check.
        /// </summary>
        public static void TrallCheck(List<SaveCollection> save, string name, out string trall)
        {
            trall = "";
            foreach (var saveCollection in save)
            {
                if (saveCollection.Tralls != null)
                {
                    if (saveCollection.Tralls.Count > 0)
                    {
                        for (int i2 = 0; i2 < saveCollection.Tralls.Count; i2++)
                        {
                            var block = saveCollection.Tralls[i2];
                            if (block.StartBlock != null)
                            {
                                // Matching is exact and case-sensitive. The reported number is the
                                // 1-based position of the entry in Tralls, and every matching
                                // entry adds its own line.
                                if (block.StartBlock.Name == name)
                                {
                                    trall += "Советник " + CutPath(saveCollection.Patn) + " блок № " + (i2 + 1).ToString() + "\n";
                                    continue;
                                }
                            }
                        }
                    }
                }
               
            }
        }
        /// <summary>
        /// Удаляет блок
        /// </summary>
        public static void DeleteBlockITS(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                //смотрим где этот блок используется
                //составляем сообщение
                string message = "";

                string buy_enter = "";
                string sell_enter = "";
                string buy_exit = "";
                string sell_exit = "";
                string buy_condition = "";
                string sell_condition = "";
                string trall = "";

                bool isfind = false;

                // Loads every saved adviser. If this returns null, none of the checks run and the
                // block file is not deleted either.
                var vals = FileHelper.GetNestedSettingsListITS();

                // The lists name a user block by its Name ("blockN"); the file by its ScreenName.
                string blockName = GetBlockITS(name)?.Name ?? name;

                // All four checks must finish before anything is decided, because the warning
                // lists every use at once instead of stopping at the first one found.
                if (vals != null)
                {
                    EnterCheck(vals,blockName ,out sell_enter,out buy_enter);
                   ExitCheck(vals,blockName,out  sell_exit,out  buy_exit);
                    ConditionCheck(vals,blockName, out  sell_condition,out  buy_condition);
                    TrallCheck(vals,blockName, out  trall);
                    // Each non-empty report adds a heading and its lines to message and sets
                    // isfind. Sections appear in a fixed order: entry buy, entry sell, exit buy,
                    // exit sell, condition buy, condition sell, trailing stop.
                    if (!string.IsNullOrEmpty(buy_enter))
                    {
                        isfind = true;
                        message += "Блок используется в анализе входа на покупку: \n";
                        message += buy_enter + "\n";
                    }

                    if (!string.IsNullOrEmpty(sell_enter))
                    {
                        isfind = true;
                        message += "Блок используется в анализе входа на продажу: \n";
                        message += sell_enter + "\n";
                    }
                    if (!string.IsNullOrEmpty(buy_exit))
                    {
                        isfind = true;
                        message += "Блок используется в анализе выхода на покупку:\n";
                        message += buy_exit + "\n";
                    }
                    if (!string.IsNullOrEmpty(sell_exit))
                    {
                        isfind = true;
                        message += "Блок используется в анализе выхода на продажу:\n";
                        message += sell_exit + "\n";
                    }
                    if (!string.IsNullOrEmpty(buy_condition))
                    {
                        isfind = true; message += "Блок используется в анализе условий и ограничений на покупку:\n";
                        message += buy_condition + "\n";
                    }
                    if (!string.IsNullOrEmpty(sell_condition))
                    {
                        isfind = true; message += "Блок используется в анализе условий и ограничений на продажу:\n";
                        message += sell_condition + "\n";
                    }

                    if (!string.IsNullOrEmpty(trall))
                    {
                        isfind = true; message += "Блок используется в анализе трелинг стопа:\n";
                        message += trall + "\n";
                    }

                    // Deletion happens only when no adviser refers to the block. Otherwise the
                    // user sees one warning listing every use and the file stays. The delete uses
                    // the original name (the file name), not the resolved blockName.
                    if (isfind)
                    {
                        System.Windows.Forms.MessageBox.Show(message + "\nДля удаления блока сначала удалите его из используемых советников", "Предупреждение", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                    else
                        DeleteITSBlock(name);
                }
            }
        }
    

        /// <summary>
        /// Сохраняет настройки блока
        /// </summary>
        public static void SaveBlock(Block set, string name,string new_name="")
        {
            // The work runs inside SaveInvokeHelper.RunSave with closeAfterSave set. Nothing is
            // written when set is null, name is empty or serialization gives an empty string.
            // Files go to Save\blocks\<screen name>.bcf under the current directory, which is
            // created if missing. Every write also deletes lib.ex4 from a library directory:
            // GetMtLibraresDirectory on the two rename paths and GetMtLibraresDirectoryITS on the
            // others.
            SaveInvokeHelper.RunSave(()=> {
                if (set != null && !string.IsNullOrEmpty(name))
                {
                    string path = Environment.CurrentDirectory + @"\Save";
                    string data = ObjectConverter.TypeToString(set);
                    // The next slot name is taken before any file changes, so a block saved for
                    // the first time gets the lowest unused slot number. The name is empty when
                    // fifty or more blocks already exist.
                    string next_name = GetNextNameToSaveITS();
                    if (!string.IsNullOrEmpty(data))
                    {
                        if (!Directory.Exists(path + "\\blocks")) Directory.CreateDirectory(path + "\\blocks");
                        //сохраняем под именем генерируемым системой
                        bool isfound = false;
                        //проверяем есть ли уже такое имя 
                        List<Block> blocks = GetITSBlocks();
                        if (blocks.Count > 0)
                        {
                            foreach (Block block in blocks)
                            {
                                // With new_name set, the first block in the loop settles most
                                // cases. If that block holds new_name and new_name differs from
                                // name, the save is refused. If new_name equals name, the file is
                                // rewritten in place. If no block at all holds new_name, the old
                                // file is deleted and the data saved under new_name. Only when
                                // some later block holds new_name does the loop continue, until it
                                // reaches that block and applies the first two rules.
                                if (!string.IsNullOrEmpty(new_name))
                                {

                                    // A rename onto another block's screen name is refused.
                                    if (block.ScreenName == new_name)
                                    {
                                        if (new_name != name)
                                        {
                                            System.Windows.Forms.MessageBox.Show("Блок с таким именем уже существует", "Ошибка");
                                            // return leaves only the lambda passed to RunSave;
                                            // nothing has been written at this point.
                                            return;
                                        }
                                        set.ScreenName = new_name;
                                        data = ObjectConverter.TypeToString(set);
                                        FileHelper.SaveSafety(path + @"\blocks" + "\\" + new_name + ".bcf", data);
                                        FileHelper.DeleteSafety(FileHelper.GetMtLibraresDirectory() + "lib.ex4");
                                        isfound = true;
                                        break;
                                    }
                                    else if (!blocks.Any(t => t.ScreenName == new_name))
                                    {
                                        //удаляем старый файл
                                        set.ScreenName = new_name;
                                        data = ObjectConverter.TypeToString(set);
                                        FileHelper.DeleteSafety(path + @"\blocks" + "\\" + name + ".bcf");
                                        FileHelper.SaveSafety(path + @"\blocks" + "\\" + new_name + ".bcf", data);
                                        FileHelper.DeleteSafety(FileHelper.GetMtLibraresDirectory() + "lib.ex4");
                                        isfound = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    // Without a rename, the file whose ScreenName equals name is
                                    // overwritten in place. set is written as given, so its Name
                                    // is whatever the caller put in it.
                                    if (block.ScreenName == name)
                                    {
                                        data = ObjectConverter.TypeToString(set);
                                        FileHelper.SaveSafety(path + @"\blocks" + "\\" + name + ".bcf", data);
                                        FileHelper.DeleteSafety(FileHelper.GetMtLibraresDirectoryITS() + "lib.ex4");
                                        isfound = true;
                                        break;
                                    }
                                }
                            }
                            // No existing file has this screen name, so this is a new block. It
                            // takes the slot name chosen above and is saved under name.
                            if (!isfound)
                            {
                                set.Name = next_name;
                                data = ObjectConverter.TypeToString(set);
                                FileHelper.SaveSafety(path + @"\blocks" + "\\" + name + ".bcf", data);
                                FileHelper.DeleteSafety(FileHelper.GetMtLibraresDirectoryITS() + "lib.ex4");
                            }
                        }
                        else
                        {
                            // An empty folder means this is the first block. next_name is then
                            // "block1", because the naming method starts max at 1.
                            set.Name = next_name;
                            data = ObjectConverter.TypeToString(set);
                            FileHelper.SaveSafety(path + @"\blocks" + "\\" + name + ".bcf", data);
                            FileHelper.DeleteSafety(FileHelper.GetMtLibraresDirectoryITS() + "lib.ex4");
                        }
                    }
                }
            },saveButton:null,closeAfterSave:true);
        }

        /// <summary>
        /// Сохраняет настройки блока
        /// </summary>
        public static void SaveITSBlock(Block set, string name, string new_name = "")
        {
            // Same flow as SaveBlock, with two differences in what is written. Every lib.ex4
            // deletion targets GetMtLibraresDirectoryITS. An in-place save also copies the
            // existing block's Name onto set, so an edit keeps the block's slot.
            SaveInvokeHelper.RunSave(() => {
                if (set != null && !string.IsNullOrEmpty(name))
                {
                    string path = Environment.CurrentDirectory + @"\Save";
                    string data = ObjectConverter.TypeToString(set);
                    string next_name = GetNextNameToSaveITS();
                    if (!string.IsNullOrEmpty(data))
                    {
                        if (!Directory.Exists(path + "\\blocks")) Directory.CreateDirectory(path + "\\blocks");
                        //сохраняем под именем генерируемым системой
                        bool isfound = false;
                        //проверяем есть ли уже такое имя 
                        List<Block> blocks = GetITSBlocks();
                        if (blocks.Count > 0)
                        {
                            foreach (Block block in blocks)
                            {
                                if (!string.IsNullOrEmpty(new_name))
                                {

                                    if (block.ScreenName == new_name)
                                    {
                                        if (new_name != name)
                                        {
                                            System.Windows.Forms.MessageBox.Show("Блок с таким именем уже существует", "Ошибка");
                                            return;
                                        }
                                        set.ScreenName = new_name;
                                        data = ObjectConverter.TypeToString(set);
                                        FileHelper.SaveSafety(path + @"\blocks" + "\\" + new_name + ".bcf", data);
                                        FileHelper.DeleteSafety(FileHelper.GetMtLibraresDirectoryITS() + "lib.ex4");
                                        isfound = true;
                                        break;
                                    }
                                    else if (!blocks.Any(t => t.ScreenName == new_name))
                                    {
                                        //удаляем старый файл
                                        set.ScreenName = new_name;
                                        data = ObjectConverter.TypeToString(set);
                                        FileHelper.DeleteSafety(path + @"\blocks" + "\\" + name + ".bcf");
                                        FileHelper.SaveSafety(path + @"\blocks" + "\\" + new_name + ".bcf", data);
                                        FileHelper.DeleteSafety(FileHelper.GetMtLibraresDirectoryITS() + "lib.ex4");
                                        isfound = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (block.ScreenName == name)
                                    {
                                        // Keeping Name keeps the block in the same blockN slot, so
                                        // the generated function name and the Name that TrallCheck
                                        // and the other checks compare against stay the same after
                                        // the edit.
                                        set.Name = block.Name;
                                        data = ObjectConverter.TypeToString(set);
                                        FileHelper.SaveSafety(path + @"\blocks" + "\\" + name + ".bcf", data);
                                        FileHelper.DeleteSafety(FileHelper.GetMtLibraresDirectoryITS() + "lib.ex4");
                                        isfound = true;
                                        break;
                                    }
                                }
                            }
                            if (!isfound)
                            {
                                set.Name = next_name;
                                data = ObjectConverter.TypeToString(set);
                                FileHelper.SaveSafety(path + @"\blocks" + "\\" + name + ".bcf", data);
                                FileHelper.DeleteSafety(FileHelper.GetMtLibraresDirectoryITS() + "lib.ex4");
                            }
                        }
                        else
                        {
                            set.Name = next_name;
                            data = ObjectConverter.TypeToString(set);
                            FileHelper.SaveSafety(path + @"\blocks" + "\\" + name + ".bcf", data);
                            FileHelper.DeleteSafety(FileHelper.GetMtLibraresDirectoryITS() + "lib.ex4");
                        }
                    }
                }
            },saveButton:null, closeAfterSave:true);
        }


        /// <summary>
        /// удаляет файл моей библиоткеи из РАбочей директории
        /// </summary>
        public static bool DeleteATSFile()
        {
            // Compares the ats.mq4 text on disk with freshly generated text. Only when they differ
            // is lib.ex4 removed from the library directory and true returned. A missing ats.mq4
            // reads as an empty string, which differs from any generated text since that always
            // contains the header, so true is returned in that case too. Exceptions are shown in a
            // message box and give false.
            bool delete = false;

            try
            {
                string oldfile = GetOldMq4FileITS();
                string currentfile = GetMq4FileITS();



                if (oldfile != currentfile)//с блоками
                {
                    FileHelper.DeleteSafety(FileHelper.GetMtLibraresDirectoryITS() + "lib.ex4");
                    delete = true;
                }
                else//без блоков
                {
                    delete = false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Ошибка");
            }
            return delete;
        }
        /// <summary>
        /// метод для сохранеия настроек пользовательских индикаторов
        /// </summary>
        public static void SaveUserIndicators(Indicator set)
        {
            if (set != null)
            {
                string path = Environment.CurrentDirectory + @"\Save";
                string data = ObjectConverter.TypeToString(set);
                if (!string.IsNullOrEmpty(data))
                {
                    if (Directory.Exists(path + @"\blocks\user"))
                    {
                        FileHelper.SaveSafety(path + @"\blocks\user" + "\\" + set.ScreenName + ".ind", data);
                    }
                    else
                    {
                        Directory.CreateDirectory(path + @"\blocks\user");
                        FileHelper.SaveSafety(path + @"\blocks\user" + "\\" + set.ScreenName + ".ind", data);
                    }
                }
            }
        }

        /// <summary>
        /// метод для сохранеия настроек пользовательских индикаторов
        /// </summary>
        public static void SaveUserIndicatorsITS(Indicator set)
        {
            // Same target folder and behaviour as SaveUserIndicators. DeleteUserIndicatorITS looks
            // under FileHelper.GetMtFilesDirectoryITS(false) instead, so the two reach the same
            // file only when that directory is the current directory.
            if (set != null)
            {
                string path = Environment.CurrentDirectory + @"\Save";
                string data = ObjectConverter.TypeToString(set);
                if (!string.IsNullOrEmpty(data))
                {
                    if (Directory.Exists(path + @"\blocks\user"))
                    {
                        FileHelper.SaveSafety(path + @"\blocks\user" + "\\" + set.ScreenName + ".ind", data);
                    }
                    else
                    {
                        Directory.CreateDirectory(path + @"\blocks\user");
                        FileHelper.SaveSafety(path + @"\blocks\user" + "\\" + set.ScreenName + ".ind", data);
                    }
                }
            }
        }

        /// <summary>
        /// метод для получения блока по его имени из файла реквизитов 
        /// </summary>
        public static Block GetBlock(string name)
        {
            // Never returns null: when the folder or file is missing, the result is a new, empty
            // Block. Callers cannot use null to detect a missing block here, whereas GetBlockITS
            // returns null.
            Block block = new Block();

            string path = FileHelper.GetMtFilesDirectory(false) + @"Settings\BlocksConstructor";
            if (Directory.Exists(path))
            {
                DirectoryInfo d = new DirectoryInfo(path);
                // The search is recursive, and "*.set*" also matches longer extensions, but only a
                // file named exactly <name>.set is accepted. Its path is rebuilt from the top
                // folder, so the File.Exists check passes only for a copy in that folder. If
                // several files match, the last one read wins.
                FileInfo[] Files = d.GetFiles("*.set*", SearchOption.AllDirectories);
                foreach (FileInfo file in Files)
                {
                    if (file.Name == name + ".set")
                    {
                        string file_path = path + @"\" + file.Name;
                        if (File.Exists(file_path))
                        {
                            block = FileHelper.GetBlockConstructorSettings(file_path);
                        }
                    }
                }

            }


            return block;
        }

        /// <summary>
        /// метод для получения блока по его имени из файла реквизитов 
        /// </summary>
        public static Block GetBlockITS(string name)
        {
            // null means no file was found, and DeleteBlockITS relies on that to fall back to the
            // raw name.
            Block block = null;

            string path = Environment.CurrentDirectory + @"\Save\blocks";
            if (Directory.Exists(path))
            {
                DirectoryInfo d = new DirectoryInfo(path);
                // As in GetBlock, the match is on the exact file name <name>.bcf, read from the
                // top folder, and the last match wins.
                FileInfo[] Files = d.GetFiles("*.bcf*", SearchOption.AllDirectories);
                foreach (FileInfo file in Files)
                {
                    if (file.Name == name + ".bcf")
                    {
                        string file_path = path + @"\" + file.Name;
                        if (File.Exists(file_path))
                        {
                            block = FileHelper.GetBlockConstructorSettings(file_path);
                        }
                    }
                }

            }


            return block;
        }


        public static List<Block> GetBlocks()
        {
            // Reads every .bcf file in Save\blocks under the current directory, in the order the
            // directory listing returns them. A missing folder is created and an empty list
            // returned. Files found in subfolders are looked up in the top folder and skipped when
            // they are absent there.
            List<Block> blocks = new List<Block>();
            string path = Environment.CurrentDirectory + @"\Save\blocks";
            if (Directory.Exists(path))
            {
                DirectoryInfo d = new DirectoryInfo(path);
                FileInfo[] Files = d.GetFiles("*.bcf*", SearchOption.AllDirectories);
                foreach (FileInfo file in Files)
                {
                    string fle_path = path + @"\" + file.Name;
                    if (File.Exists(fle_path))
                    {
                        blocks.Add(FileHelper.GetBlockConstructorSettings(fle_path));
                    }
                }

            }
            else
            {
                Directory.CreateDirectory(path);
            }
            return blocks;
        }

        /// <summary>
        /// Same body as GetBlocks. The save and naming methods call this one, and
        /// CreateConditionFunction calls one or the other depending on is_cts.
        /// </summary>
        public static List<Block> GetITSBlocks()
        {
            List<Block> blocks = new List<Block>();
            string path = Environment.CurrentDirectory + @"\Save\blocks";
            if (Directory.Exists(path))
            {
                DirectoryInfo d = new DirectoryInfo(path);
                FileInfo[] Files = d.GetFiles("*.bcf*", SearchOption.AllDirectories);
                foreach (FileInfo file in Files)
                {
                    string fle_path = path + @"\" + file.Name;
                    if (File.Exists(fle_path))
                    {
                        blocks.Add(FileHelper.GetBlockConstructorSettings(fle_path));
                    }
                }

            }
            else
            {
                Directory.CreateDirectory(path);
            }
            return blocks;
        }

        public static List<BlockGroup> GetItsBlockGroups()
        {
            // Returns null, not an empty list, when group.json is missing or the folder had to be
            // created, so callers must check for null. The folder here is under
            // FileHelper.GetMtFilesDirectoryITS(false), not the current directory used for the
            // block files.
            List<BlockGroup> groups = null;
            string path = FileHelper.GetMtFilesDirectoryITS(false) + @"Save\blocks";
            if (Directory.Exists(path))
            {
                string file_path = path + @"\group.json";
                if (File.Exists(file_path))
                {
                    groups = FileHelper.GetBlockGroupSettings(file_path);
                }

            }
            else
            {
                Directory.CreateDirectory(path);
            }
            return groups;
        }

        /// <summary>
        /// метод для создания файла моей библиоткеи
        /// </summary>
        public static void CreateMq4File()
        {
            // The CTS library text is written to lib.mq4 when the directory exists and the
            // generation did not fail.
            string functions = CreateConditionFunction();
            // An empty function text means generation failed. The header is then not written on
            // its own, so an existing lib.mq4 stays as it was, and nothing is written when the
            // library directory is missing.
            string library = string.IsNullOrEmpty(functions) ? "" : $"\n\n\n{_copyright}\n{_libraryProperty}\n{functions}\n";
            string path = FileHelper.GetMtLibraresDirectory();
            if (!string.IsNullOrEmpty(library))
            {
                if (Directory.Exists(path))
                {
                    FileHelper.SaveSafety(path + "lib.mq4", library);
                }
            }
        }
        /// <summary>
        /// метод для создания файла моей библиоткеи
        /// </summary>
        public static string GetMq4FileITS()
        {
            // Unlike CreateMq4FileITS, the header is kept even when generation fails, so the
            // result is never empty. Each call regenerates the text from the block files.
            return $"\n\n\n{_copyright}\n{_libraryProperty}\n{CreateConditionFunction(false)}\n";            
        }

        public static string GetOldMq4FileITS()
        {
            // Returns the current ats.mq4 text from the library directory, or an empty string when
            // the directory or file is missing or reading fails. Read errors are written only to
            // the console.
            string text = "";
            try
            {
                string path = FileHelper.GetMtLibraresDirectoryITS();
                if (Directory.Exists(path))
                {
                    if (File.Exists(path + "ats.mq4"))
                    {
                        text = File.ReadAllText(path+ "ats.mq4");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return text;
        }

        /// <summary>
        /// метод для создания файла моей библиоткеи
        /// </summary>
        public static void CreateMq4FileITS(Action callbackStart,Action callbackEnd)
        {
            // callbackStart runs before generation and callbackEnd after it, on both the written
            // and the unchanged path. An exception thrown between them would skip callbackEnd.
            callbackStart?.Invoke();
            string functions = CreateConditionFunction(false);
            string library = string.IsNullOrEmpty(functions) ? "" : $"\n\n\n{_copyright}\n{_libraryProperty}\n{functions}\n";

            string oldfile = GetOldMq4FileITS();
            // Generation runs twice, once for library and once inside GetMq4FileITS. Both use the
            // same format, so when generation succeeds and the block files do not change in
            // between, library equals currentfile.
            string currentfile = GetMq4FileITS();

            



            // The file is rewritten only when its content differs from what would be generated, so
            // an unchanged block set leaves ats.mq4 untouched. If generation failed, library is
            // empty and nothing is written.
            if (oldfile != currentfile)//с блоками
            {
                string path = FileHelper.GetMtLibraresDirectoryITS();

                if (!string.IsNullOrEmpty(library))
                {
                    if (Directory.Exists(path))
                    {
                        FileHelper.SaveSafety(path + "ats.mq4", library);
                    }
                }
                                                    
            }
            callbackEnd?.Invoke();
        }

        /// <summary>
        /// метод для удаления файла 
        /// </summary>
        public static void DeleteUserIndicator(string name)
        {
            string path_user = Environment.CurrentDirectory + @"\Save\blocks\user\";
            if (Directory.Exists(path_user))
            {
                if (File.Exists(path_user + name + ".ind")) FileHelper.DeleteSafety(path_user + name + ".ind");
            }
        }
        /// <summary>
        /// метод для удаления файла 
        /// </summary>
        public static void DeleteUserIndicatorITS(string name)
        {
            // Same deletion, rooted at FileHelper.GetMtFilesDirectoryITS(false) instead of the
            // current directory.
            string path_user = FileHelper.GetMtFilesDirectoryITS(false) + @"Save\blocks\user\";
            if (Directory.Exists(path_user))
            {
                if (File.Exists(path_user + name + ".ind")) FileHelper.DeleteSafety(path_user + name + ".ind");
            }
        }

        /// <summary>
        /// Picks the name for a new block as "block" plus a slot number. It uses the lowest missing
        /// number from 1 upward when there is a gap, and otherwise one past the highest. For
        /// block1, block2 and block4 the sorted distinct list is 1, 2, 4; position 3 holds 4, so
        /// min is 3 and the result is block3. For block1 to block3 there is no gap, min stays 0 and
        /// max gives block4. Returns an empty string when the folder is missing or fifty or more
        /// blocks exist.
        /// </summary>
        public static string GetNextNameToSave()
        {
            string name = "";
            string path = Environment.CurrentDirectory + "\\Save\\blocks";
            if (Directory.Exists(path))
            {
                int min = 0;

                    int max = 1;

                    List<Block> blocks = BcHelper.GetITSBlocks();
                    if (blocks.Count > 0)
                        max = blocks.Select(t => {
                            // A null Name, or one of five characters or fewer, counts as 0. A
                            // longer name whose tail is not an integer makes int.Parse throw out
                            // of this method.
                            if (t.Name != null && t.Name.Length > 5)
                                return int.Parse(t.Name.Substring(5));
                            else
                                return 0;
                        }).Max() + 1;

                    Console.WriteLine("MAX=" + max);

                    if (blocks.Count > 0)
                    {
                        //проверим есть ли минимальные значения 
                        IEnumerable<int> s = blocks.Select(t => {
                            if (t.Name != null && t.Name.Length > 5)
                                return int.Parse(t.Name.Substring(5));
                            else
                                return 0;
                        });
                        var sortedList = s.OrderBy(x => x).Distinct(); ;
                        for (int i = 1; i <= sortedList.Count(); i++)
                        {
                            // A 0 entry sorts first, so at i = 1 it does not match and min becomes
                            // 1. The search only covers positions up to the list's length, so a
                            // list with no gap leaves min at 0 and the max value is used.
                            if (i != (sortedList.ElementAt(i - 1))) { min = i; break; }
                        }

                        foreach (int i in sortedList)
                        {
                            Console.WriteLine(i);
                        }

                        Console.WriteLine("Min=" + min);
                    }



                    // The limit counts blocks read from the folder, not free numbers, so fifty
                    // blocks yield no name even when some numbers between 1 and 50 are unused.
                    if (blocks.Count < 50)
                    {
                        if (min != 0)
                            name = "block" + min.ToString(); 
                        else
                            name = "block" + max.ToString();
                    }
            }
            return name;
        }

        /// <summary>
        /// Same rule as GetNextNameToSave, except that the ordered list keeps duplicate numbers, so
        /// positions are counted over every block rather than over distinct numbers. The save
        /// methods call this version.
        /// </summary>
        public static string GetNextNameToSaveITS()
        {
            string name = "";
            string path = Environment.CurrentDirectory + "\\Save\\blocks";
            if (Directory.Exists(path))
            {
                int min = 0;

                int max = 1;

                List<Block> blocks = BcHelper.GetITSBlocks();
                if (blocks.Count > 0)
                    max = blocks.Select(t => {
                        if (t.Name != null && t.Name.Length > 5)
                            return int.Parse(t.Name.Substring(5));
                        else
                            return 0;
                    }).Max() + 1;

                Console.WriteLine("MAX=" + max);

                if (blocks.Count > 0)
                {
                    //проверим есть ли минимальные значения 
                    IEnumerable<int> s = blocks.Select(t => {
                        if (t.Name != null && t.Name.Length > 5)
                            return int.Parse(t.Name.Substring(5));
                        else
                            return 0;
                    });
                    // Without Distinct, each block contributes one entry, so for block1, block2
                    // and block4 the trace is the same as in GetNextNameToSave and gives block3.
                    var sortedList = s.OrderBy(x => x); ;
                    for (int i = 1; i <= sortedList.Count(); i++)
                    {
                        if (i != (sortedList.ElementAt(i - 1))) { min = i; break; }
                    }

                    foreach (int i in sortedList)
                    {
                        Console.WriteLine(i);
                    }

                    Console.WriteLine("Min=" + min);
                }



                if (blocks.Count < 50)
                {
                    if (min != 0)
                        name = "block" + min.ToString();
                    else
                        name = "block" + max.ToString();
                }
            }
            return name;
        }


        public static bool CanSaveSettings(string name)
        {
            // The answer depends only on how many files are in Save\blocks under the current
            // directory, a folder created here when missing. A false result is preceded by an
            // error message box.
            string path = Environment.CurrentDirectory + @"\Save\blocks";
            if (!Directory.Exists(path))//нету папки
            {
                Directory.CreateDirectory(path);
            }
            // Every file in the folder is counted, whatever its extension, but subfolders are not.
            // Saving stops at fifty files, as in CanSaveITSSettings.
            int Files = Directory.GetFiles(path).Length;

            if (Files >= 50)
            {
                MessageBox.Show("Количество созданных блоков не должно превышать 50", "Ошибка");
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same fifty-file limit as CanSaveSettings, with the comparison written the other way
        /// round: fewer than fifty files allows the save, and otherwise a message box is shown and
        /// false returned.
        /// </summary>
        public static bool CanSaveITSSettings(string name)
        {
            string path = Environment.CurrentDirectory + @"\Save\blocks";
            if (!Directory.Exists(path))//нету папки
            {
                Directory.CreateDirectory(path);
            }
            int Files = Directory.GetFiles(path).Length;

            if (Files < 50)
            {
                return true;
            }
            else
            {
                MessageBox.Show("Количество созданных блоков не должно превышать 50", "Ошибка");
                return false;
            }
        }

        /// <summary>
        /// _copyright opens every generated library text, and _libraryProperty follows it. MQL4's
        /// #property library marks the file as a library, and the trailing blank lines separate the
        /// header from the functions.
        /// </summary>
        private static string _copyright = "#property copyright \"Copyright 2018, Constructor of Trading System\"";
        private static string _libraryProperty = "#property library\n\n\n\n";

        #region Indicators

        /// <summary>
        /// метод возвращает функцию индикатора по переданному типу
        /// </summary>
        private static string GetIndicatorCall(Indicator indicator, bool is_cts = false)
        {
            // Dispatches on the type BlockHelper.GetIndicatorType reports and passes
            // BlockHelper.GetIndicator's result to the matching builder. A type with no case, or a
            // builder that fails, gives an empty string, which leaves that group in the chain with
            // no indicator call. is_cts defaults to false here, but CreateStringBlockConection
            // always passes it.
            string function = "";
            switch (BlockHelper.GetIndicatorType(indicator))
            {
                case BlockType.Rsi:
                    function = RSISettings(BlockHelper.GetIndicator(indicator) as Rsi, is_cts);
                    break;
                case BlockType.Stohastic:
                    function = StochasticSettings(BlockHelper.GetIndicator(indicator) as Stohastic, is_cts);
                    break;
                case BlockType.Ma:
                    function = MASettings(BlockHelper.GetIndicator(indicator) as MovingAverange, is_cts);
                    break;
                case BlockType.Fractals:
                    function = FractalsSettings(BlockHelper.GetIndicator(indicator) as Fractals, is_cts);
                    break;
                case BlockType.BollingerBands:
                    function = BollingerBandsSettings(BlockHelper.GetIndicator(indicator) as BollingerBands, is_cts);
                    break;
                // IndicatorValue, Point and EmptyValue give the same text in both modes, because
                // their builders produce a constant rather than a bar reference.
                case BlockType.IndicatorValue:
                    function = IndicatorValueSettings(BlockHelper.GetIndicator(indicator) as IndicatorValue);
                    break;
                case BlockType.Bars:
                    function = BarsSettings(BlockHelper.GetIndicator(indicator) as Bars, is_cts);
                    break;
                case BlockType.Point:
                    function = PointSettings();
                    break;
                case BlockType.EmptyValue:
                    function = EmptyValueSettings();
                    break;
                case BlockType.ADX:
                    function = ADXSettings(BlockHelper.GetIndicator(indicator) as Adx, is_cts);
                    break;
                case BlockType.Envelopes:
                    function = EnvelopesSettings(BlockHelper.GetIndicator(indicator) as Envelopes, is_cts);
                    break;
                case BlockType.StandartDeviation:
                    function = StandartDeviationSettings(BlockHelper.GetIndicator(indicator) as StandartDeviation, is_cts);
                    break;
                case BlockType.AccumulationDistribution:
                    function = ADSettings(BlockHelper.GetIndicator(indicator) as AccumulationDistribution, is_cts);
                    break;
                case BlockType.Volumes:
                    function = VolumesSettings(BlockHelper.GetIndicator(indicator) as Volumes, is_cts);
                    break;
                case BlockType.MarketFacilitationIndex:
                    function = MarketFacilitiationIndexSettings(BlockHelper.GetIndicator(indicator) as MarketFacilitationIndex, is_cts);
                    break;
                case BlockType.User:
                    function = iCustomSettings(BlockHelper.GetIndicator(indicator) as UserIndicator, is_cts);
                    break;
                case BlockType.OnBalanceVolume:
                    function = OnBalanceVolumeSettings(BlockHelper.GetIndicator(indicator) as OnBalanceVolume, is_cts);
                    break;
                case BlockType.MoneyFlowIndex:
                    function = MoneyFlowIndexSettings(BlockHelper.GetIndicator(indicator) as MoneyFlowIndex, is_cts);
                    break;
                case BlockType.DeMarker:
                    function = DeMarkerSettings(BlockHelper.GetIndicator(indicator) as DeMarker, is_cts);
                    break;
                case BlockType.WilliamsPrecentRange:
                    function = WilliamsPrecentRangeSettings(BlockHelper.GetIndicator(indicator) as WilliamsPrecentRange, is_cts);
                    break;
                case BlockType.RelativeVigorIndex:
                    function = RelativeVigorIndexSettings(BlockHelper.GetIndicator(indicator) as RelativeVigorIndex, is_cts);
                    break;
                case BlockType.ForceIndex:
                    function = ForceIndexSettings(BlockHelper.GetIndicator(indicator) as ForceIndex, is_cts);
                    break;
                case BlockType.MACD:
                    function = MACDSettings(BlockHelper.GetIndicator(indicator) as MACD, is_cts);
                    break;
                case BlockType.GatorOscillator:
                    function = GatorOscillatorSettings(BlockHelper.GetIndicator(indicator) as GatorOscillator, is_cts);
                    break;
            }
            return function;
        }
        /// <summary>
        /// RSI
        /// </summary>
        private static string RSISettings(Rsi rsi, bool is_cts = false)
        {
            string function = "";
            // Parsing rule shared by the numeric builders below: Regex.Split cuts SettingsParam at
            // every run of characters other than digits and minus signs, and each piece goes
            // through Convert.ToInt32. A leading or trailing separator yields an empty piece that
            // fails to convert, a decimal such as 1.5 becomes two numbers and shifts every later
            // index, and too few numbers cause an index error. Each of these lands in the empty
            // catch, and the builder returns an empty string.
            try
            {
                //CODE 5;0;5;3;30;70;55;20;0;0
                //WINAPI 3;14;0;0;30;70;35;20;0;0
                List<int> set = Regex.Split(rsi.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                // The iRSI arguments are timeframe set[0], period set[1], applied price set[9] and
                // shift set[8]. When is_cts is false, the shift is added to iBarShift of Time[ITS]
                // on that timeframe, so it counts from bar ITS instead of the current bar. With
                // the WINAPI sample above and is_cts true, the result is iRSI(Symbol(),3,14,0,0).
                if(!is_cts)
                  function = string.Format("iRSI(Symbol(),{0},{1},{2},iBarShift(NULL,{0}, Time[ITS], false)+{3})",
                    set[0], set[1], set[9], set[8]);
                else
                    function = string.Format("iRSI(Symbol(),{0},{1},{2},{3})",
                   set[0], set[1], set[9], set[8]);
            }
            catch (Exception)
            {
            }
            return function;
        }

        /// <summary>
        /// IndicatorValue
        /// </summary>
        private static string IndicatorValueSettings(IndicatorValue indicatorValue)
        {
            string function = "";
            try
            {
                // Parsing and printing with en-US culture keeps a dot as the decimal separator in
                // the generated code whatever the machine's culture, so "0.5" stays 0.5. Text that
                // does not parse yields an empty string.
                double value = Convert.ToDouble(indicatorValue.SettingsParam, CultureInfo.GetCultureInfo("en-Us"));
                function = value.ToString(CultureInfo.GetCultureInfo("en-Us"));
            }
            catch (Exception)
            {
            }
            return function;
        }

        /// <summary>
        /// Bars
        /// </summary>
        private static string BarsSettings(Bars bars, bool is_cts = false)
        {
            string function = "";
            try
            {
                // set[0] is the timeframe, set[1] the price series and set[2] the shift. set[1]
                // picks the function: 0 iClose, 1 iOpen, 2 iHigh, 3 iLow; any other value leaves
                // the result empty. For "0;2;1" with is_cts true, the text is iHigh(Symbol(),0,1).
                List<int> set = Regex.Split(bars.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                //close 0
                if(set[1]==0)
                {
                   if(!is_cts)
                    function = string.Format("iClose(Symbol(),{0},iBarShift(NULL,{0}, Time[ITS], false)+{1})",
                   set[0], set[2]);
                   else
                    function = string.Format("iClose(Symbol(),{0},{1})",
                   set[0], set[2]);
                }
                //open 1
                if(set[1]==1)
                {
                   if(!is_cts)
                    function = string.Format("iOpen(Symbol(),{0},iBarShift(NULL,{0}, Time[ITS], false)+{1})",
                   set[0], set[2]);
                   else
                    function = string.Format("iOpen(Symbol(),{0},{1})",
                   set[0], set[2]);
                }
                //high  2
                if (set[1] == 2)
                {
                   if(!is_cts)
                    function = string.Format("iHigh(Symbol(),{0},iBarShift(NULL,{0}, Time[ITS], false)+{1})",
                   set[0], set[2]);
                   else
                    function = string.Format("iHigh(Symbol(),{0},{1})",
                   set[0], set[2]);
                }
                //low  3
                if (set[1] == 3)
                {
                   if(!is_cts)
                    function = string.Format("iLow(Symbol(),{0},iBarShift(NULL,{0}, Time[ITS], false)+{1})",
                   set[0], set[2]);
                   else
                    function = string.Format("iLow(Symbol(),{0},{1})",
                   set[0], set[2]);
                }
            }
            catch (Exception)
            {
            }
            return function;
        }
        /// <summary>
        /// Point
        /// </summary>
        private static string PointSettings()
        {
            // Returns MQL4's Point() call unchanged in both modes; there are no settings to parse.
            string function = "";
            try
            {
                function = "Point()";
            }
            catch (Exception)
            {
            }
            return function;
        }
        /// <summary>
        /// EmptyValue
        /// </summary>
        private static string EmptyValueSettings()
        {
            // Returns the MQL4 constant EMPTY_VALUE as a plain operand, with no settings to parse.
            string function = "";
            try
            {
                function = "EMPTY_VALUE";
            }
            catch (Exception)
            {
            }
            return function;
        }
        /// <summary>
        /// Стохастик 
        /// </summary>
        private static string StochasticSettings(Stohastic stohastic,bool is_cts = false)
        {
            string function = "";
            try
            {
                //CODE 5;0;5;3;3;0;30;20;0;0;0
                //WINAPI 5;0;5;3;3;0;30;20;0;0;0
                List<int> set = Regex.Split(stohastic.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                // iStochastic gets timeframe set[0], %K period set[2], %D period set[3], slowing
                // set[1], MA method set[15], price field set[16], line mode set[20] and shift
                // set[8]. SettingsParam must therefore yield at least 21 numbers; with fewer, the
                // index error makes the result empty.
                if (!is_cts)
                function = string.Format("iStochastic(Symbol(),{0},{1},{2},{3},{4},{5},{6},iBarShift(NULL,{0}, Time[ITS], false)+{7})",
                    set[0], set[2], set[3], set[1], set[15], set[16], set[20], set[8]);
                else
                  function = string.Format("iStochastic(Symbol(),{0},{1},{2},{3},{4},{5},{6},{7})",
                    set[0], set[2], set[3], set[1], set[15], set[16], set[20], set[8]);
            }
            catch (Exception)
            {
            }
            return function;
        }
        /// <summary>
        /// ADX
        /// </summary>
        private static string ADXSettings(Adx adx, bool is_cts = false)
        {
            string function = "";
            try
            {
                //CODE 11;5;0;0
                //WINAPI 14;5;0;0
                List<int> set = Regex.Split(adx.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                // iADX gets timeframe set[0], period set[2], applied price set[3], line mode
                // set[4] and shift set[1], so five numbers are needed.
                if (!is_cts)
                    function = string.Format("iADX(Symbol(),{0},{1},{2},{3},iBarShift(NULL,{0}, Time[ITS], false)+{4})",
                        set[0], set[2], set[3], set[4], set[1]);
                 else
                    function = string.Format("iADX(Symbol(),{0},{1},{2},{3},{4})",
                    set[0], set[2], set[3], set[4], set[1]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// iCustom
        /// </summary>
        private static string iCustomSettings(UserIndicator userIndicator,bool is_cts = false)
        {
            string function = "";
            try
            {
                // A user indicator with its own Code is returned as that code, the same text
                // CreateConditionFunction places in a function body. Otherwise an iCustom call is
                // assembled.
                if (string.IsNullOrEmpty(userIndicator.Code))
                {
                    string paramers = "";
                    bool iscombine = false;
                    List<string> set = null;
                    try
                    {
                        // SettingsParam is split on semicolons as text, not numbers. set[0]
                        // becomes the timeframe and set[2] the shift. The indicator name is Path
                        // followed by UserName, in quotes.
                        set = userIndicator.SettingsParam.Split(';').ToList();
                        iscombine = true;
                        paramers = set[0] + ",\"" + userIndicator.Path + userIndicator.UserName + "\",";
                    }
                    catch (FormatException)
                    {
                        paramers = "0,\"" + userIndicator.Path + userIndicator.UserName + "\",";
                        Console.WriteLine("ERROR");
                    }

                    // Inputs are appended in list order, skipping any with a null Key or Value.
                    // String inputs are quoted and others are written as stored. SelectedLine
                    // follows as the buffer index, then the shift.
                    if (userIndicator.ParamsDictionary != null)
                    {
                        for (int i = 0; i < userIndicator.ParamsDictionary.Count; i++)
                        {
                            if (userIndicator.ParamsDictionary[i].Key != null)
                            {
                                if (userIndicator.ParamsDictionary[i].Value != null)
                                {
                                    TplDataType item = userIndicator.ParamsDictionary[i];

                                    if (!item.IsString)
                                        paramers += item.Value + ",";
                                    else
                                        paramers += "\"" + item.Value + "\",";
                                }
                            }
                        }
                    }

                    paramers += userIndicator.SelectedLine + ",";

                    if (!is_cts)
                    {
                        if (iscombine)
                            paramers += string.Format("iBarShift(NULL,{0}, Time[ITS], false)+{1}", set[0], set[2]);
                        else
                            paramers += "iBarShift(NULL,0, Time[ITS], false)+1";
                    }
                    else
                    {
                        // In is_cts mode only set[2] is written, because the format string uses
                        // just {1}. Fewer than three parts cause an index error that the outer
                        // catch turns into an empty result.
                        if (iscombine)
                            paramers += string.Format("{1}", set[0], set[2]);
                    }
                    if (!string.IsNullOrEmpty(paramers))
                    {
                        // For SettingsParam "60;0;2", Path "I/", UserName "X", one numeric input
                        // 14, SelectedLine 0 and is_cts true, the text is
                        // iCustom(Symbol(),60,"I/X",14,0,2).
                        function = string.Format("iCustom(Symbol(),{0})", paramers);
                    }
                }
                else
                {
                    function = userIndicator.Code;
                }
            }
            catch (Exception)
            {
            }
            return function;
        }

        /// <summary>
        /// MA
        /// </summary>
        private static string MASettings(MovingAverange ma,bool is_cts = false)
        {
            string function = "";
            try
            {
                //CODE 47;0;5;0;0;0;45;30
                //WINAPI 3;5;0;0;0;0;5;40
                List<int> set = Regex.Split(ma.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                // iMA gets timeframe set[0], period set[1], MA shift set[3], method set[4],
                // applied price set[5] and bar shift set[2]. The WINAPI sample above gives
                // iMA(Symbol(),3,5,0,0,0,0) in is_cts mode.
                if (!is_cts)
                    function = string.Format("iMA(Symbol(),{0},{1},{2},{3},{4},iBarShift(NULL,{0}, Time[ITS], false)+{5})",
                   set[0], set[1], set[3], set[4], set[5], set[2]);
                else
                    function = string.Format("iMA(Symbol(),{0},{1},{2},{3},{4},{5})",
                  set[0], set[1], set[3], set[4], set[5], set[2]);
            }
            catch (Exception)
            {

            }
            return function;
        }
        /// <summary>
        /// Fractals
        /// </summary>
        private static string FractalsSettings(Fractals fractals, bool is_cts = false)
        {
            string function = "";
            try
            {
                // iFractals takes timeframe set[0], a line mode and shift set[1]. The stored
                // selection set[2] is zero-based while MQL4's fractal modes start at 1, hence the
                // +1: a stored 0 becomes mode 1. For "0;1;0" in is_cts mode, the text is
                // iFractals(Symbol(),0,1,1).
                List<int> set = Regex.Split(fractals.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                if (!is_cts)
                    function = string.Format("iFractals(Symbol(),{0},{1},iBarShift(NULL,{0}, Time[ITS], false)+{2})",
                   set[0], set[2]+1, set[1]);
                else
                 function = string.Format("iFractals(Symbol(),{0},{1},{2})",
                  set[0], set[2] + 1, set[1]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// Bollinger bands
        /// </summary>
        private static string BollingerBandsSettings(BollingerBands bands, bool is_cts = false)
        {
            string function = "";
            try
            {
                //*CODE 13;4;2;10;0;0;0
                //*WINAPI 0;14;2;10;0;0;0
                List<int> set = Regex.Split(bands.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                // iBands gets timeframe set[0], period set[1], deviation set[4], bands shift
                // set[3], applied price set[5], line mode set[6] and bar shift set[2]. The WINAPI
                // sample above gives iBands(Symbol(),0,14,0,10,0,0,2) in is_cts mode.
                if (!is_cts)
                    function = string.Format("iBands(Symbol(),{0},{1},{2},{3},{4},{5},iBarShift(NULL,{0}, Time[ITS], false)+ {6})",
                     set[0], set[1], set[4], set[3], set[5], set[6], set[2]);
                else
                    function = string.Format("iBands(Symbol(),{0},{1},{2},{3},{4},{5},{6})",
                   set[0], set[1], set[4], set[3], set[5], set[6], set[2]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// Envelopes
        /// </summary>
        private static string EnvelopesSettings(Envelopes envelopes, bool is_cts = false)
        {
            string function = "";
            try
            {
                // *CODE 14;0; 14;40;0;0;0;1
                List<string> set = envelopes.SettingsParam.Split(';').ToList();
                // Unlike the integer builders, values are split only on semicolons and parsed as
                // doubles with en-US culture, so a decimal deviation such as 0.1 survives.
                // Surrounding spaces, as in the sample above, are accepted by the parse.
                List<double> values = new List<double>();
                foreach (string s in set)
                {
                    values.Add(Convert.ToDouble(s, CultureInfo.GetCultureInfo("en-Us")));
                }

                // iEnvelopes gets timeframe values[0], period values[2], method values[7], MA
                // shift values[5], applied price values[3], deviation values[6] printed with a
                // dot, line mode values[4]+1 and shift values[1]. The CODE sample above gives
                // iEnvelopes(Symbol(),14,14,1,0,40,0,1,0) in is_cts mode.
                if (!is_cts)
                    function = string.Format("iEnvelopes(Symbol(),{0},{1},{2},{3},{4},{5},{6},iBarShift(NULL,{0}, Time[ITS], false)+ {7})",
                     values[0], values[2], values[7], values[5], values[3], values[6].ToString(CultureInfo.GetCultureInfo("en-Us")), values[4] + 1, values[1]);
                else
                 function = string.Format("iEnvelopes(Symbol(),{0},{1},{2},{3},{4},{5},{6},{7})",
                   values[0], values[2], values[7], values[5], values[3], values[6].ToString(CultureInfo.GetCultureInfo("en-Us")), values[4] + 1, values[1]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// AccumulationDistribution
        /// </summary>
        private static string ADSettings(AccumulationDistribution indicator, bool is_cts = false)
        {
            string function = "";
            try
            {
                // From here on, the pieces stay strings, so no conversion can fail, and an empty
                // piece is written as empty text. iAD gets timeframe set[0] and shift set[1].
                List<string> set = Regex.Split(indicator.SettingsParam, @"[^\d-]+").ToList();

                if (!is_cts)
                    function = string.Format("iAD(Symbol(),{0},iBarShift(NULL,{0}, Time[ITS], false)+ {1})",
                    set[0], set[1]);
                else
                    function = string.Format("iAD(Symbol(),{0},{1})",
                    set[0], set[1]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// Volumes
        /// </summary>
        private static string VolumesSettings(Volumes indicator, bool is_cts = false)
        {
            string function = "";
            try
            {
                // iVolume gets timeframe set[0] and shift set[1], with the same string pieces and
                // no numeric check.
                List<string> set = Regex.Split(indicator.SettingsParam, @"[^\d-]+").ToList();
                if (!is_cts)
                    function = string.Format("iVolume(Symbol(),{0},iBarShift(NULL,{0}, Time[ITS], false)+ {1})",
                        set[0], set[1]);
                else
                    function = string.Format("iVolume(Symbol(),{0},{1})",
                   set[0], set[1]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// MarketFacilitationIndex
        /// </summary>
        private static string MarketFacilitiationIndexSettings(MarketFacilitationIndex indicator, bool is_cts = false)
        {
            string function = "";
            try
            {
                // iBWMFI gets timeframe set[0] and shift set[1]; only the first two pieces are
                // used.
                List<string> set = Regex.Split(indicator.SettingsParam, @"[^\d-]+").ToList();
                if (!is_cts)
                    function = string.Format("iBWMFI(Symbol(),{0},iBarShift(NULL,{0}, Time[ITS], false)+ {1})",
                        set[0], set[1]);
                else
                    function = string.Format("iBWMFI(Symbol(),{0}, {1})",
                        set[0], set[1]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// OnBalanceVolume
        /// </summary>
        private static string OnBalanceVolumeSettings(OnBalanceVolume indicator, bool is_cts = false)
        {
            string function = "";
            try
            {
                // The placeholders put set[2] before set[1]: set[2] is the applied price and
                // set[1] the shift. So "0;1;0" gives iOBV(Symbol(),0,0, 1) in is_cts mode.
                List<string> set = Regex.Split(indicator.SettingsParam, @"[^\d-]+").ToList();
                if (!is_cts)
                    function = string.Format("iOBV(Symbol(),{0},{2},iBarShift(NULL,{0}, Time[ITS], false)+ {1})",
                        set[0], set[1], set[2]);
                else
                    function = string.Format("iOBV(Symbol(),{0},{2}, {1})",
                        set[0], set[1], set[2]);
            }
            catch (Exception)
            {

            }
            return function;
        }


        /// <summary>
        /// MoneyFlowIndex
        /// </summary>
        private static string MoneyFlowIndexSettings(MoneyFlowIndex indicator, bool is_cts = false)
        {
            string function = "";
            try
            {
                // iMFI gets timeframe set[0], period set[2] and shift set[1], using the same
                // placeholder order as OnBalanceVolumeSettings.
                List<string> set = Regex.Split(indicator.SettingsParam, @"[^\d-]+").ToList();
                if (!is_cts)
                    function = string.Format("iMFI(Symbol(),{0},{2},iBarShift(NULL,{0}, Time[ITS], false)+ {1})",
                        set[0], set[1], set[2]);
                else
                    function = string.Format("iMFI(Symbol(),{0},{2},{1})",
                        set[0], set[1], set[2]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// DeMarker
        /// </summary>
        private static string DeMarkerSettings(DeMarker indicator, bool is_cts = false)
        {
            string function = "";
            try
            {
                // iDeMarker gets timeframe set[0], period set[2] and shift set[1], in the same
                // placeholder order as OnBalanceVolumeSettings.
                List<string> set = Regex.Split(indicator.SettingsParam, @"[^\d-]+").ToList();
                if (!is_cts)
                    function = string.Format("iDeMarker(Symbol(),{0},{2},iBarShift(NULL,{0}, Time[ITS], false)+ {1})",
                        set[0], set[1], set[2]);
                else
                    function = string.Format("iDeMarker(Symbol(),{0},{2},{1})",
                        set[0], set[1], set[2]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// WilliamsPrecentRange
        /// </summary>
        private static string WilliamsPrecentRangeSettings(WilliamsPrecentRange indicator, bool is_cts = false)
        {
            string function = "";
            try
            {
                // iWPR gets timeframe set[0], period set[2] and shift set[1], again in that
                // placeholder order.
                List<string> set = Regex.Split(indicator.SettingsParam, @"[^\d-]+").ToList();
                if (!is_cts)
                    function = string.Format("iWPR(Symbol(),{0},{2},iBarShift(NULL,{0}, Time[ITS], false)+ {1})",
                        set[0], set[1], set[2]);
                else
                    function = string.Format("iWPR(Symbol(),{0},{2},{1})",
                        set[0], set[1], set[2]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// RelativeVigorIndex
        /// </summary>
        private static string RelativeVigorIndexSettings(RelativeVigorIndex indicator, bool is_cts = false)
        {
            string function = "";
            try
            {
                // The arguments are passed as set[0], set[2], set[1], set[3], so the call reads
                // timeframe set[0], period set[1], line mode set[3] and shift set[2].
                List<string> set = Regex.Split(indicator.SettingsParam, @"[^\d-]+").ToList();
                if (!is_cts)
                    function = string.Format("iRVI(Symbol(),{0},{2},{3},iBarShift(NULL,{0}, Time[ITS], false)+ {1})",
                        set[0], set[2], set[1], set[3]);
                else
                    function = string.Format("iRVI(Symbol(),{0},{2},{3},{1})",
                        set[0], set[2], set[1], set[3]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// ForceIndex
        /// </summary>
        private static string ForceIndexSettings(ForceIndex indicator, bool is_cts = false)
        {
            string function = "";
            try
            {
                // {1} is set[4], so the shift is the fifth number, and set[1] to set[3] fill
                // period, MA method and applied price in order.
                List<string> set = Regex.Split(indicator.SettingsParam, @"[^\d-]+").ToList();
                if (!is_cts)
                    function = string.Format("iForce(Symbol(),{0},{2},{3},{4},iBarShift(NULL,{0}, Time[ITS], false)+ {1})",
                        set[0], set[4], set[1], set[2], set[3]);
                else
                    function = string.Format("iForce(Symbol(),{0},{2},{3},{4},{1})",
                        set[0], set[4], set[1], set[2], set[3]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// StandartDeviation
        /// </summary>
        private static string StandartDeviationSettings(StandartDeviation indicator, bool is_cts = false)
        {
            string function = "";
            try
            {
                // The sixth number, set[5], is the shift; set[1] to set[4] fill period, MA shift,
                // method and applied price.
                List<string> set = Regex.Split(indicator.SettingsParam, @"[^\d-]+").ToList();
                if (!is_cts)
                    function = string.Format("iStdDev(Symbol(),{0},{2},{3},{4},{5},iBarShift(NULL,{0}, Time[ITS], false)+ {1})",
                        set[0], set[5], set[1], set[2], set[3], set[4]);
                else
                    function = string.Format("iStdDev(Symbol(),{0},{2},{3},{4},{5},{1})",
                        set[0], set[5], set[1], set[2], set[3], set[4]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// MACD
        /// </summary>
        private static string MACDSettings(MACD indicator, bool is_cts = false)
        {
            string function = "";
            try
            {
                // set[6] is the shift; set[1] to set[5] fill fast EMA, slow EMA, signal period,
                // applied price and line mode.
                List<string> set = Regex.Split(indicator.SettingsParam, @"[^\d-]+").ToList();
                if (!is_cts)
                    function = string.Format("iMACD(Symbol(),{0},{2},{3},{4},{5},{6},iBarShift(NULL,{0}, Time[ITS], false)+ {1})",
                        set[0], set[6], set[1], set[2], set[3], set[4], set[5]);
                else
                    function = string.Format("iMACD(Symbol(),{0},{2},{3},{4},{5},{6},{1})",
                        set[0], set[6], set[1], set[2], set[3], set[4], set[5]);
            }
            catch (Exception)
            {

            }
            return function;
        }

        /// <summary>
        /// GatorOscillator
        /// </summary>
        private static string GatorOscillatorSettings(GatorOscillator indicator, bool is_cts = false)
        {
            string function = "";
            try
            {
                // set[10] is the shift, and set[1] to set[9] fill the nine iGator inputs from jaw
                // period to line mode in order, so eleven pieces are needed.
                List<string> set = Regex.Split(indicator.SettingsParam, @"[^\d-]+").ToList();
                if (!is_cts)
                    function = string.Format("iGator(Symbol(),{0},{2},{3},{4},{5},{6},{7},{8},{9},{10},iBarShift(NULL,{0}, Time[ITS], false)+ {1})",
                        set[0], set[10], set[1], set[2], set[3], set[4], set[5], set[6], set[7], set[8], set[9]);
                else
                    function = string.Format("iGator(Symbol(),{0},{2},{3},{4},{5},{6},{7},{8},{9},{10},{1})",
                        set[0], set[10], set[1], set[2], set[3], set[4], set[5], set[6], set[7], set[8], set[9]);
            }
            catch (Exception)
            {

            }
            return function;
        }
        #endregion
        //установка условия в конструирующем блоке
        /// <summary>
        /// Строит цепочку блоков для конструктора
        /// </summary>
        /// <param name="block"></param>
        /// <param name="is_cts"></param>
        public static string CreateStringBlockConection(Block block, bool is_cts)
        {
            // Builds an MQL4 expression from the NestedBlock list only; the passed block's own
            // Indicator is not emitted here. Each child becomes a parenthesised group holding its
            // indicator call followed by its own nested expression, built recursively, and
            // children are joined by an operator taken from the child on the left.
            string bodyLevel = "";//вложенная цепочка

            //попадает в тело
            //получили код для текущего
            //для блоков в цепочке

            if (block != null)
            {
                if (block.NestedBlock != null)
                {
                    for (int i = 0; i < block.NestedBlock.Count; i++)
                    {
                        Block nest = block.NestedBlock[i];

                        string nestblock = "";
                        // The last child gets no operator. For the others, a set Condition wins,
                        // then NextRelationType (And gives "&&", Or gives "||"), then MathType (+,
                        // -, * or /).
                        string separate = "";
                        //получили код для текущего
                        if (i < block.NestedBlock.Count - 1)
                        {
                            if (nest.Condition != ConditionType.None)
                                separate += GetRelationCondition(nest.Condition);
                            else
                            {
                                if (nest.NextRelationType != RelationType.None)
                                {
                                    if (nest.NextRelationType == RelationType.And)
                                    {
                                        separate += "&&";
                                    }
                                    if (nest.NextRelationType == RelationType.Or)
                                    {
                                        separate += "||";
                                    }
                                }
                                else
                                {
                                    if (nest.MathType != MathType.None)
                                    {
                                        if (nest.MathType == MathType.Plus)
                                        {
                                            separate += "+";
                                        }
                                        if (nest.MathType == MathType.Minus)
                                        {
                                            separate += "-";
                                        }
                                        if (nest.MathType == MathType.Multiply)
                                        {
                                            separate += "*";
                                        }
                                        if (nest.MathType == MathType.Divide)
                                        {
                                            separate += "/";
                                        }
                                    }
                                }
                            }
                        }
                        if (nest.Indicator != null)
                        {
                            nestblock = GetIndicatorCall(nest.Indicator, is_cts);//условие
                        }

                        // Example: child A with an RSI indicator and Condition More, and child B
                        // with IndicatorValue 30 and no nested blocks, give (iRSI(...))>(30). A
                        // null block or an empty NestedBlock list gives an empty string.
                        bodyLevel += "(" + nestblock + CreateStringBlockConection(nest, is_cts) + ")" + separate;
                    }
                }
            }

            return bodyLevel;
        }
    }
}
