using System.Text;


    public class WordWrapHandler
    {
        public enum NextLineType
        {
            NewLine,
            Return,
            Both,
        }

        protected static string _newline = "\r\n";

        /// <summary>
        /// Sets the new line character
        /// </summary>
        /// <param name="type">
        /// A <see cref="NextLineType"/>
        /// </param>
        private static void SetType(NextLineType type)
        {
            switch (type)
            {
                case NextLineType.NewLine:
                    _newline = "\n";
                    break;
                case NextLineType.Return:
                    _newline = "\r";
                    break;
                case NextLineType.Both:
                    _newline = "\r\n";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Modifies the input string to contain line breaks according to required line width
        /// </summary>
        /// <param name="text">
        /// The string to be formated
        /// <see cref="System.String"/>
        /// </param>
        /// <param name="width">
        /// The maximum width of each line.
        /// <see cref="System.Int32"/>
        /// </param>
        /// <param name="type">
        /// The type of new line to be used.
        /// <see cref="NextLineType"/>
        /// </param>
        /// <returns>
        /// A <see cref="System.String"/> containing the text modified to feet the line widths
        /// </returns>
        public static string WordWrap(string text, int width, NextLineType type = NextLineType.Both)
        {
            SetType(type);
            int pos, next;
            StringBuilder sb = new StringBuilder();

            //Trivial Case
            if (width < 1)
            {
                return text;
            }

            //For each line ...
            for (pos = 0; pos < text.Length; pos = next)
            {
                int eol = text.IndexOf(_newline, pos);

                //Find the end of line
                if (eol == -1)
                {
                    next = eol = text.Length;
                }
                else
                {
                    next = eol + _newline.Length;
                }

                //If the line's length is greater than 0...
                if (eol > pos)
                {

                    do
                    {
                        int len = eol - pos;

                        //Line is too long...wrap
                        if (len > width)
                        {
                            len = BreakLine(text, pos, width);
                        }

                        sb.Append(text, pos, len);
                        sb.Append(_newline);

                        //Trim whitespace following break
                        pos += len;

                        while (pos < eol && char.IsWhiteSpace(text[pos]))
                        {
                            pos++;
                        }

                    } while (eol > pos);
                }
                else
                {
                    sb.Append(_newline);
                } //Empty Line
            }

            return sb.ToString();
        }

        /// <summary>
        /// Locates position to break the given line so as to avoid
        /// breaking words.
        /// </summary>
        /// <param name="text">
        /// String that contains line.
        /// <see cref="System.String"/>
        /// </param>
        /// <param name="pos">
        /// Index where line begins.
        /// <see cref="System.Int32"/>
        /// </param>
        /// <param name="max">
        /// Maximum width of line.
        /// <see cref="System.Int32"/>
        /// </param>
        /// <returns>
        /// A <see cref="System.Int32"/>
        /// </returns>
        public static int BreakLine(string text, int pos, int max)
        {
            // Find last whitespace in line
            int i = max - 1;
            while (i >= 0 && !char.IsWhiteSpace(text[pos + i]))
            {
                i--;
            }
            if (i < 0)
            {
                return max;
            }
            // Find start of whitespace
            while (i >= 0 && char.IsWhiteSpace(text[pos + i]))
            {
                i--;
            }
            // Return length of text before whitespace
            return i + 1;
        }
    }
