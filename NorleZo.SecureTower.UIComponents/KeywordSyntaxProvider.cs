using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace NorleZo.SecureTower.UIComponents
{
    /// <summary>
    /// Shows the words of a line that are known tags in bold blue; Specials are the characters
    /// that end a word besides white space.
    /// </summary>
    public abstract class KeywordSyntaxProvider : SyntaxProvider
    {
        public override void HighlightData(string line)
        {
            _highlightedData.Clear();
            _index = 0;

            var plainText = new StringBuilder();
            int wordStart = 0;
            // Runs one step past the end so that the last word is also handled.
            for (int i = 0; i <= line.Length; i++)
            {
                // White space and Specials end a word; other characters extend it.
                if (i < line.Length && !char.IsWhiteSpace(line[i]) && !Specials.Contains(line[i]))
                    continue;

                string word = line.Substring(wordStart, i - wordStart);
                // Example with PascalSyntaxHighlighter: "begin x:=1;" gives a bold "begin" and
                // then one plain run " x:=1;\n".
                if (word.Length > 0 && IsKnownTag(word))
                {
                    // Plain text gathered so far must go in before the keyword to keep the line's
                    // order.
                    AddPlainText(plainText);
                    _highlightedData.Add(new Run(word) { FontWeight = FontWeights.Bold, Foreground = Brushes.Blue });
                }
                else
                {
                    plainText.Append(word);
                }
                if (i < line.Length)
                    plainText.Append(line[i]);
                wordStart = i + 1;
            }
            // Every line ends with a newline in the output.
            plainText.Append("\n");
            AddPlainText(plainText);
        }

        private void AddPlainText(StringBuilder plainText)
        {
            if (plainText.Length == 0)
                return;
            _highlightedData.Add(new Run(plainText.ToString()));
            // Clearing lets the builder collect the next plain run.
            plainText.Length = 0;
        }
    }

    public class PascalSyntaxHighlighter : KeywordSyntaxProvider
    {
        public PascalSyntaxHighlighter()
        {
            Specials = new List<char> { ';', ':', '=', '(', ')', '[', ']', '.', ',', '+', '-', '*', '/', '<', '>', '\'' };
            Tags = new List<string> { "and", "array", "begin", "case", "const", "div", "do", "downto", "else", "end", "for", "function",
                                      "if", "in", "mod", "not", "of", "or", "procedure", "program", "record", "repeat", "then", "to",
                                      "type", "until", "uses", "var", "while", "with" };
        }
    }

    public class JSSyntaxProvider : KeywordSyntaxProvider
    {
        public JSSyntaxProvider()
        {
            Specials = new List<char> { ';', ':', '=', '(', ')', '[', ']', '{', '}', '.', ',', '+', '-', '*', '/', '<', '>', '!', '\'', '"' };
            Tags = new List<string> { "break", "case", "catch", "continue", "default", "delete", "do", "else", "false", "finally", "for",
                                      "function", "if", "in", "instanceof", "new", "null", "return", "switch", "this", "throw", "true",
                                      "try", "typeof", "var", "void", "while", "with" };
        }
    }
}
