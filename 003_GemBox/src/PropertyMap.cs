/*
 * Keeps string pairs in a Hashtable and can fill it from a line-based stream decoded with code
 * page 1252. Load skips blank and comment lines, joins continued lines, splits each entry into key
 * and value, unescapes both and stores them with Add, so a repeated key keeps its last value.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal sealed class PropertyMap
{
	private Hashtable entries;

	public PropertyMap()
	{
		this.entries = new Hashtable();
	}

	/// <summary>
	/// Returns the value and removes the key; a missing key yields null, as the Hashtable indexer
	/// does.
	/// </summary>
	public string Extract(string key)
	{
		string variant = (String)entries[key];
		entries.Remove(key);
		return variant;
	}

	public IEnumerator GetEnumerator()
	{
		return this.entries.GetEnumerator();
	}

	public bool ContainsKey(string key)
	{
		return entries.ContainsKey(key);
	}

	public void Add(string key, string value)
	{
		this.entries[key] = value;
	}

	public void Merge(PropertyMap other)
	{
		foreach (String item in other.GetKeys())
		{
			this.entries[item] = other[item];
		}
	}

	public int Count()
	{
		return this.entries.Count;
	}

	public string this[string key]
	{
		get
		{
			return (String)this.entries[key];
		}
		set
		{
			this.entries[key] = value;
		}
	}

	public ICollection GetKeys()
	{
		return entries.Keys;
	}

	public void Clear()
	{
		this.entries.Clear();
	}

	public void Load(Stream stream)
	{
		string text;
		int i;
		int length;
		int l;
		int k;
		string line;
		int j;
		string key;
		string variant;

		StreamReader reader = new StreamReader(stream, Encoding.GetEncoding(1252));
		while (true)
		{
			text = reader.ReadLine();
			if (text == null)
			{
				break;
			}

			if (text.Length <= 0)
			{
				continue;
			}

			length = text.Length;
			l = 0;

			// Skips leading characters found in label -535807127; a line made only of them is
			// ignored.
			while (l < length)
			{
				if (StringTable.GetLabel(-535807127).IndexOf(text[l]) == -1)
				{
					break;
				}
				l++;
			}

			if (l == length)
			{
				continue;
			}

			char c = text[l];
			if (c == '#' || c == '!')
			{
				continue;
			}

			// An odd run of trailing backslashes joins the next line: the final backslash is
			// dropped and that line's leading set characters removed. At end of stream an empty
			// line is joined, leaving an even run, which stops the loop.
			while (EndsWithContinuation(text))
			{
				line = reader.ReadLine();
				if (line == null)
				{
					line = string.Empty;
				}

				string str2 = text.Substring(0, length - 1);

				j = 0;

				while (j < line.Length)
				{
					if (StringTable.GetLabel(-535807127).IndexOf(line[j]) == -1)
					{
						break;
					}
					j++;
				}

				line = line.Substring(j, line.Length - j);

				text = str2 + line;
				length = text.Length;
			}

			// The key runs up to a character from label -535807131; a backslash skips the next
			// character, so an escaped separator stays in the key.
			k = l;
			while (k < length)
			{
				char c2 = text[k];
				if (c2 == '\\')
				{
					k++;
				}
				else if (StringTable.GetLabel(-535807131).IndexOf(c2) != -1)
				{
					break;
				}
				k++;
			}

			i = k;
			while (i < length)
			{
				if (StringTable.GetLabel(-535807127).IndexOf(text[i]) == -1)
				{
					break;
				}
				i++;
			}

			// Between key and value, set characters, at most one character from label -535807341,
			// then more set characters are skipped.
			if (i < length && StringTable.GetLabel(-535807341).IndexOf(text[i]) != -1)
			{
				i++;
			}

			while (i < length)
			{
				if (StringTable.GetLabel(-535807127).IndexOf(text[i]) == -1)
				{
					break;
				}
				i++;
			}

			key = text.Substring(l, k - l);
			variant = (k < length) ? text.Substring(i, length - i) : string.Empty;

			key = Unescape(key);
			variant = Unescape(variant);
			this.Add(key, variant);
		}
	}

	private string Unescape(string s)
	{
		char c;
		int i;
		StringBuilder buffer;
		int code;
		int length = s.Length;
		buffer = new StringBuilder(length);
		i = 0;
		while (i < length)
		{
			c = s[i++];
			if (c == '\\')
			{
				c = s[i++];
				if (c == 'u')
				{
					code = 0;
					for (int j = 0; j < 4; j++)
					{
						c = s[i++];
						switch (c)
						{
							case '0':
							case '1':
							case '2':
							case '3':
							case '4':
							case '5':
							case '6':
							case '7':
							case '8':
							case '9':
								code = (code << 4) + c - 48;
								break;
							case 'a':
							case 'b':
							case 'c':
							case 'd':
							case 'e':
							case 'f':
								code = (code << 4) + 10 + c - 97;
								break;
							case 'A':
							case 'B':
							case 'C':
							case 'D':
							case 'E':
							case 'F':
								code = (code << 4) + 10 + c - 65;
								break;
							default:
								throw new ArgumentException(StringTable.GetLabel(-535807348));
						}
					}
					buffer.Append((char)code);
				}
				else
				{
					if (c == 't')
					{
						c = '\t';
					}
					else if (c == 'r')
					{
						c = '\r';
					}
					else if (c == 'n')
					{
						c = '\n';
					}
					else if (c == 'f')
					{
						c = '\f';
					}
					buffer.Append(c);
				}
			}
			else
			{
				buffer.Append(c);
			}
		}
		return buffer.ToString();
	}

	/// <summary>
	/// One or three trailing backslashes mean the line continues; two or four mean the final one is
	/// escaped.
	/// </summary>
	private bool EndsWithContinuation(string line)
	{
		int n = 0;
		int i = line.Length - 1;
		while (i >= 0 && line[i--] == '\\')
		{
			n++;
		}
		return (n % 2 == 1);
	}
}
