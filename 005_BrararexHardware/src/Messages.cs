/*
 * Collects diagnostic messages tagged with a severity and hands them out as one formatted batch.
 * The Add methods queue Message records in arrival order, and Retrieve turns each into a
 * severity-prefixed string and then empties the queue, so each message is returned just once.
 */
using System;
using System.Collections;

namespace Brararex.Hardware {
    internal class Message {
        public messageType Type;
        public string Content;

        public Message(messageType m, string message) {
            Type = m;
            Content = message;
        }
    }

    public class Messages {
        private ArrayList list = new ArrayList();

        public Messages() {
            // Do nothing
        }

        /// <summary>
        /// Counts only messages not yet retrieved.
        /// </summary>
        public int Count {
            get { return list.Count; }
        }
        public void AddWarning(string s) { Add(messageType.Warning, s); }
        public void AddError(string s) { Add(messageType.Error, s); }
        public void AddFatal(string s) { Add(messageType.Fatal, s); }
        public void AddInformational(string s) { Add(messageType.Information, s); }

        public ArrayList Retrieve() {
        
            ArrayList l = new ArrayList();
            Message m;
            string s = "";
            for (int i = 0; i < list.Count; i ++) {
                // Format item
                m = (Message)list[i];
                // All four prefixes are ten characters wide so the content lines up. For example,
                // a warning "bad opcode" becomes "Warning - bad opcode".
                if (m.Type == messageType.Information) { s = "Info    - "; }
                else if (m.Type == messageType.Warning)     { s = "Warning - "; }
                else if (m.Type == messageType.Error)     { s = "Error   - "; }
                else if (m.Type == messageType.Fatal)     { s = "Fatal   - "; }
                s += m.Content;
                
                // Add to output list
                l.Add(s);
            }
            // Clearing after copying means a second call returns an empty list until new messages
            // are added.
            list.Clear();

            return l;
        }

        private void Add(messageType m, string s) {
            Message i = new Message(m, s);
            list.Add(i);
        }
    }
}
