using System;
using System.Text;
using System.Windows.Forms;

namespace BioCheckNS.input
{
    /// <summary>
    /// Types a card into the front as a card reader does: keystrokes to the front's active window,
    /// ending with Enter.
    /// </summary>
    public class BRARATROInput
    {
        /// <summary>
        /// Returns "" when the card was typed, or the error text.
        /// </summary>
        public string Send(string card)
        {
            try
            {
                StringBuilder keys = new StringBuilder();
                foreach (char symbol in card)
                {
                    // These characters have a meaning of their own to SendKeys.
                    if ("+^%~(){}[]".IndexOf(symbol) >= 0)
                    {
                        keys.Append('{').Append(symbol).Append('}');
                    }
                    else
                    {
                        keys.Append(symbol);
                    }
                }
                keys.Append("{ENTER}");
                SendKeys.SendWait(keys.ToString());
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
