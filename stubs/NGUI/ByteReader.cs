// Stand-in for NGUI's ByteReader (CSV rows from UTF-8 bytes): comma separated, quoted fields with "" escapes and line breaks, literal \n as a newline, blank lines skipped, null at the end.
using System.Text;

public class ByteReader
{
    readonly string mText;
    int mOffset;

    public ByteReader(byte[] bytes)
    {
        mText = bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes);
        if (mText.Length > 0 && mText[0] == '\uFEFF') mOffset = 1;
    }

    public BetterList<string> ReadCSV()
    {
        while (mOffset < mText.Length && mText[mOffset] < ' ') ++mOffset;
        if (mOffset >= mText.Length) return null;

        var row = new BetterList<string>();
        var field = new StringBuilder();
        bool insideQuotes = false;
        while (mOffset < mText.Length)
        {
            char ch = mText[mOffset++];
            if (insideQuotes)
            {
                if (ch == '"')
                {
                    if (mOffset < mText.Length && mText[mOffset] == '"') { field.Append('"'); ++mOffset; }
                    else insideQuotes = false;
                }
                else if (ch != '\r' || mOffset >= mText.Length || mText[mOffset] != '\n') field.Append(ch);
            }
            else if (ch == '"' && field.Length == 0) insideQuotes = true;
            else if (ch == ',') { row.Add(field.ToString().Replace("\\n", "\n")); field.Clear(); }
            else if (ch == '\n' || ch == '\r') break;
            else field.Append(ch);
        }
        row.Add(field.ToString().Replace("\\n", "\n"));
        return row;
    }
}
