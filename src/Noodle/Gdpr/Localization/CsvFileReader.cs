/*
 * Parses delimited text from a stream into rows of string fields, one record per ReadRow call or
 * all records at once through ReadAll. ReadRow pulls lines from a StreamReader, skips empty ones,
 * and scans characters against the Quote and Delimiter values inherited from CsvFileCommon,
 * building each field in one reused StringBuilder. The reader owns the StreamReader it wraps, and
 * Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Noodle.Gdpr.Localization
{
    public class CsvFileReader : CsvFileCommon, IDisposable
    {
        private StreamReader reader;
        private StringBuilder column = new StringBuilder();

        public CsvFileReader(Stream stream, EmptyLineBehavior emptyLineBehavior)
        {
            reader = new StreamReader(stream);
        }

        public void ReadAll(List<List<string>> rows)
        {
            List<string> columns = new List<string>();
            // Each row gets a fresh list because ReadRow clears the list it is given; with one
            // shared list, every stored row would be the same object.
            while (ReadRow(columns))
            {
                rows.Add(columns);
                columns = new List<string>();
            }
        }

        // Reads one record into columns, past any empty lines. A quoted field may hold delimiters,
        // line breaks and doubled quotes. Returns false at the end of the input.
        public bool ReadRow(List<string> columns)
        {
            if (columns == null)
            {
                throw new ArgumentNullException("columns");
            }

            string line;
            while (true)
            {
                // Empty lines are skipped here, so a blank line never produces a row.
                line = reader.ReadLine();
                if (line == null)
                {
                    return false;
                }
                if (line.Length > 0)
                {
                    break;
                }
            }

            // The list is cleared only once a non-empty line is found, so at the end of the input
            // it is left untouched.
            columns.Clear();
            int pos = 0;
            while (true)
            {
                column.Length = 0;
                if (pos < line.Length && line[pos] == Quote)
                {
                    pos++;
                    while (true)
                    {
                        if (pos >= line.Length)
                        {
                            // The quoted field continues on the next line.
                            string next = reader.ReadLine();
                            // If the input ends inside a quoted field, the field keeps the text
                            // read so far and the row is returned.
                            if (next == null)
                            {
                                break;
                            }
                            // ReadLine strips line endings, so a break inside quotes is always
                            // stored as a single newline character.
                            column.Append('\n');
                            line = next;
                            pos = 0;
                            continue;
                        }
                        if (line[pos] == Quote)
                        {
                            // A doubled quote inside quotes is one literal quote: the text "a""b"
                            // in quotes becomes a"b.
                            if (pos + 1 < line.Length && line[pos + 1] == Quote)
                            {
                                column.Append(Quote);
                                pos += 2;
                                continue;
                            }
                            pos++;
                            break;
                        }
                        column.Append(line[pos++]);
                    }
                }
                // Text after a closing quote, or an unquoted field, runs to the next delimiter.
                while (pos < line.Length && line[pos] != Delimiter)
                {
                    column.Append(line[pos++]);
                }
                columns.Add(column.ToString());

                // A line ending right after a delimiter still adds a final empty field: a,,b gives
                // a, empty and b, and a, gives a and empty.
                if (pos >= line.Length)
                {
                    return true;
                }
                // Steps past the delimiter to start the next field.
                pos++;
            }
        }

        public void Dispose()
        {
            if (reader != null)
            {
                reader.Dispose();
                reader = null;
            }
        }
    }
}
