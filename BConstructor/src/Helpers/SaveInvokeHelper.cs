using System;

namespace BConstructor.Helpers
{
    /// <summary>
    /// Runs a save and reports its failure. No WPF types here: BcHelper's save paths go through
    /// it and are run without WPF.
    /// </summary>
    public static class SaveInvokeHelper
    {
        /// <summary>
        /// Выполняет сохранение сразу и показывает ошибку, если оно не удалось
        /// </summary>
        /// <param name="save">Действие сохранения</param>
        /// <param name="saveButton">Кнопка сохранения (все вызовы передают null, не используется)</param>
        /// <param name="closeAfterSave">Закрыть окно после сохранения (окна закрывают сами вызывающие, не используется)</param>
        public static void RunSave(Action save, object saveButton = null, bool closeAfterSave = false)
        {
            // The save runs before the method returns, because callers re-read the saved files
            // right after it.
            try
            {
                save?.Invoke();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Ошибка");
            }
        }
    }
}
