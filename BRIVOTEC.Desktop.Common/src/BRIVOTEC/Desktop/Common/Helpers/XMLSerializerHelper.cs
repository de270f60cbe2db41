/*
 * Converts a label model of type TModel to and from XML with XmlSerializer, reading from a file
 * path or a string and writing to a file or a string. The public methods only open and dispose the
 * reader or writer and pass it to the two private methods, which build a serializer for
 * typeof(TModel) on each call. The Try and Serialize variants catch every exception and signal
 * failure with null, false or an empty string. The two plain Deserialize methods let exceptions
 * through.
 */
using System;
using System.IO;
using BRIVOTEC.Desktop.Common.Interfaces;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.Helpers
{
	public static class XMLSerializerHelper<TModel>
		where TModel : class, ILabelSpecification
	{
		public static TModel DeserializeModelFromFile(string path)
		{
			using (StreamReader sr = new StreamReader(path: path))
			{
				return DeserializeModel(reader: sr);
			}
		}

		public static TModel DeserializeModelFromText(string text)
		{
			using (TextReader sr = new StringReader(s: text))
			{
				return DeserializeModel(reader: sr);
			}
		}

		public static TModel TryDeserializeModelFromFile(string path)
		{
			try
			{
				return DeserializeModelFromFile(path: path);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static TModel TryDeserializeModelFromText(string text)
		{
			try
			{
				return DeserializeModelFromText(text: text);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static bool SerializeModelToFile(TModel label, string path)
		{
			try
			{
				using (var stream = new FileStream(path: path, mode: FileMode.Create))
				{
					using (var textWriter = new StreamWriter(stream: stream))
					{
						SerializeModel(label: label, writer: textWriter);
					}
				}

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static string SerializeModelToText(TModel label)
		{
			try
			{
				if (label == null)
					throw new ArgumentNullException(paramName: nameof(label));

				using (var stringWriter = new StringWriter())
				{
					return SerializeModel(label: label, writer: stringWriter);
				}
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// When the ComposeLabel result is not a TModel, the as-cast gives null, which the overload
		/// above turns into string.Empty.
		/// </summary>
		public static string SerializeModelToText(IPrintableLabel label)
		{
			return SerializeModelToText(label: label.ComposeLabel() as TModel);
		}

		private static string SerializeModel(TModel label, TextWriter writer)
		{
			var serializer = new XmlSerializer(type: typeof(TModel));
			serializer.Serialize(textWriter: writer,  o: label);
			return writer.ToString();
		}

		private static TModel DeserializeModel(TextReader reader)
		{
			var serializer = new XmlSerializer(type: typeof(TModel));
			return (TModel) serializer.Deserialize(textReader: reader);
		}
	}
}
