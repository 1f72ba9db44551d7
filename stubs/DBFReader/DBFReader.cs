// Stand-in for the DBF reader library that the Saga provider uses (no package registry here serves
// one): the members it calls, written from its caller. It is in the global namespace, where the
// caller finds it without a using line.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Reads a dBASE III table (32-byte header, 32-byte field descriptors ended by 0x0D, then
/// fixed-length records, each led by a deletion flag) into a DataTable. Character fields are
/// trimmed strings, N and F fields doubles, D fields dates and L fields booleans; deleted
/// records are left out.
/// </summary>
public class DBFReader
{
    private readonly Stream _stream;
    private readonly Encoding _encoding;

    public DBFReader(Stream stream, Encoding encoding)
    {
        _stream = stream;
        _encoding = encoding;
    }

    public DataTable ReadToDataTable()
    {
        using BinaryReader reader = new BinaryReader(_stream, _encoding);
        byte[] header = reader.ReadBytes(32);
        int recordCount = BitConverter.ToInt32(header, 4);
        int headerLength = BitConverter.ToInt16(header, 8);
        int recordLength = BitConverter.ToInt16(header, 10);

        DataTable table = new DataTable();
        List<(char type, int length)> fields = new List<(char type, int length)>();
        int position = 32;
        while (position + 32 <= headerLength)
        {
            byte[] descriptor = reader.ReadBytes(32);
            position += 32;
            if (descriptor[0] == 0x0D)
            {
                break;
            }
            string name = _encoding.GetString(descriptor, 0, 11).TrimEnd('\0', ' ');
            char type = (char)descriptor[11];
            fields.Add((type, descriptor[16]));
            table.Columns.Add(name, type switch
            {
                'N' or 'F' => typeof(double),
                'D' => typeof(DateTime),
                'L' => typeof(bool),
                _ => typeof(string)
            });
        }
        // The header may end with the 0x0D terminator (or padding) after the descriptors.
        reader.ReadBytes(headerLength - Math.Min(position, headerLength));

        for (int i = 0; i < recordCount; i++)
        {
            byte[] record = reader.ReadBytes(recordLength);
            if (record.Length < recordLength)
            {
                break;
            }
            if (record[0] == (byte)'*')
            {
                continue;
            }
            DataRow row = table.NewRow();
            int offset = 1;
            for (int f = 0; f < fields.Count; f++)
            {
                string text = _encoding.GetString(record, offset, fields[f].length).Trim('\0', ' ');
                offset += fields[f].length;
                row[f] = ParseValue(fields[f].type, text);
            }
            table.Rows.Add(row);
        }
        return table;
    }

    private static object ParseValue(char type, string text)
    {
        if (type == 'N' || type == 'F')
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : DBNull.Value;
        }
        if (type == 'D')
        {
            return DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date : DBNull.Value;
        }
        if (type == 'L')
        {
            return text.Length == 0 || text == "?" ? DBNull.Value : "TtYy".Contains(text[0]);
        }
        return text;
    }
}
