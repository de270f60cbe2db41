/*
 * Serializes a tree of TElDCNode objects to bytes and reads it back. Each block is prefixed by its
 * byte length as a 4-byte big-endian number. A node is written as one block holding its name
 * string, its value string, a block of its parameter strings and a block of its child nodes, with
 * children encoded by recursion. Parameters and children are sorted before being joined, so the
 * bytes depend only on the node contents. Decode walks the same layout in the same order, passing
 * each nested read a byte limit and throwing EElDCEncodingError when a length would run past it.
 */
using System;
using System.Collections.Generic;

using System.IO;
using SBUtils;
using SBDumper;

using SBLists;
using SBDCEnc;

namespace SBDCCanonEnc {
    public class TElDCCanonEncoding : TElDCEncoding
    {
        /// <summary>
        /// Encodes the string using canonical encoding.
        /// </summary>
        /// <param name="S">The string to be encoded.</param>
        protected byte[] EncodeString(String S)
        {
            // Tracing runs only when a dumper is installed and its level is not release. It writes
            // log output only and does not change the result.
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TElDumperEventLevel.dleRelease)) {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "EncodeString",
                    "S: " + S);    
            }
            
            
            // The string becomes UTF-8 bytes and then gets a 4-byte big-endian byte count in
            // front. For example "ab" gives 00 00 00 02 61 62, which is 6 bytes.
            byte[] Result = SBStrUtils.__Global.StrToUTF8(S);
            // A null byte array is counted as length 0, so the prefix is still written and never
            // raises an exception.
            Result = SBUtils.__Global.SBConcatArrays(SBUtils.__Global.GetByteArrayFromDWordBE((uint)( (Result != null) ? ((System.Array)Result).Length : 0)), Result);
            
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TElDumperEventLevel.dleRelease)) {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "EncodeString",
                    "Result:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "EncodeString", Result,
                    0, (Result != null) ? ((System.Array)Result).Length : 0);
            }
            
            return Result;
        }

        /// <summary>
        /// Encodes the byte array (common serialization format).
        /// </summary>
		/// <param name="Arr">The array to encode.</param>
        protected byte[] EncodeArray(byte[] Arr)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TElDumperEventLevel.dleRelease)) {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "EncodeArray",
                    "Arr:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "EncodeArray", Arr,
                    0, (Arr != null) ? ((System.Array)Arr).Length : 0);
            }
            
            
            // The prefix holds the byte count of Arr. A null or empty array gives just the 4-byte
            // header 00 00 00 00. EncodeNode uses this same wrapper for the parameter block, the
            // child block and the whole node.
            byte[] Result = SBUtils.__Global.SBConcatArrays(SBUtils.__Global.GetByteArrayFromDWordBE((uint)( (Arr != null) ? ((System.Array)Arr).Length : 0)), Arr);
            
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TElDumperEventLevel.dleRelease)) {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "EncodeArray",
                    "Result:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "EncodeArray", Result,
                    0, (Result != null) ? ((System.Array)Result).Length : 0);
            }
            
            return Result;
        }

        /// <summary>
        /// Encodes the given node into a byte array.
        /// </summary>
        /// <param name="Node">The node to encode.</param>
        /// <returns>A byte array containing the encoded node.</returns>
        protected byte[]  EncodeNode(TElDCNode Node)
        {
            int i;
            TElByteArrayList List = null;
            byte[] Content = null;
            byte[] SubNodes = null;
            byte[] Result;

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TElDumperEventLevel.dleRelease) && (Node != null)) {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "EncodeNode",
                    "Node Name: " + Node.Name);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "EncodeNode",
                    "Node Value: " + Node.Value);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "EncodeNode",
                    "Node NodeCount: " + SBStrUtils.__Global.IntToStr(Node.NodeCount));
            }
            
            // One list is reused, first for the encoded parameters and then for the encoded
            // children. The finally block frees it even when a nested encode throws.
            List = new TElByteArrayList();
            try
            {
                // Content starts empty, so a node with no parameters still yields the 4-byte
                // zero-length parameter block that DecodeNode expects.
                Content = SBUtils.__Global.EmptyArray();
                
                for (i = 0; i <= (Node.Params.Count - 1); i++)
                {
                    List.Add(EncodeString(Node.Params[i]));
                }
                // Each parameter is sorted as its full length-prefixed encoding. As a result,
                // nodes whose parameters were added in a different order produce identical bytes.
                List.Sort();
                for (i = 0; i <= (List.Count - 1); i++)
                {
                    Content = SBUtils.__Global.SBConcatArrays(Content, List[i]);
                }
                Content = EncodeArray(Content);
                // The list must be emptied here, or the parameter encodings would be mixed into
                // the child block.
                List.Clear();
                
                SubNodes = SBUtils.__Global.EmptyArray();
                for (i = 0; i <= (Node.NodeCount - 1); i++)
                {
                    // Each child comes back already wrapped in its own length prefix, so the
                    // children can be joined and still be split apart when decoding.
                    List.Add(EncodeNode(Node[i]));
                }
                // Children are sorted by their complete encodings for the same reason the
                // parameters are, so child order does not change the output.
                List.Sort();
                for (i = 0; i <= (List.Count - 1); i++)
                {
                    SubNodes = SBUtils.__Global.SBConcatArrays(SubNodes, List[i]);
                }
                SubNodes = EncodeArray(SubNodes);
                
                // The node body is name, value, parameter block, child block, in that order. For
                // example, name "a" with an empty value, no params and no children gives 5 + 4 + 4
                // + 4 = 17 body bytes.
                Result = SBUtils.__Global.SBConcatArrays(EncodeString(Node.Name), EncodeString(Node.Value), Content);
                // The outer prefix turns the 17-byte body of that example into a 21-byte node.
                // This prefix is the FullLen that DecodeNode reads first.
                Result = EncodeArray(SBUtils.__Global.SBConcatArrays(Result, SubNodes));
            }
            finally
            {
                object ListObj = List;
                SBUtils.__Global.FreeAndNil(ref ListObj);
                List = null;
            }
            
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TElDumperEventLevel.dleRelease)) {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "EncodeNode",
                    "Result:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "EncodeNode", Result,
                    0, (Result != null) ? ((System.Array)Result).Length : 0);
            }
            
            return Result;
        }

        /// <summary>
        /// Decodes the given node from a stream.
        /// </summary>
        /// <param name="Node">The node to decode.</param>
        /// <param name="Stream">The stream containing the encoded node.</param>
        /// <param name="Count">The maximal number of bytes to be read.</param>
        /// <param name="Processed">Returns the number of bytes processed from the stream.</param>
        protected void  DecodeNode(TElDCNode Node, Stream Stream, int Count, ref uint Processed)
        {
            uint FullLen, Len = 0, Len2 = 0;
            int i;

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TElDumperEventLevel.dleRelease)) {
                if (Stream != null) {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DC",
                        "SBDCCanonEnc", "TElDCCanonEncoding", "DecodeNode",
                        "Stream:");
                    SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "DC",
                        "SBDCCanonEnc", "TElDCCanonEncoding", "DecodeNode",
                        Stream);
                }
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "DecodeNode",
                    "Count: " + SBStrUtils.__Global.IntToStr((int) Count));
            }
            
            
            // Processed counts every byte taken from the stream, length headers included. Callers
            // use it to find how much of their budget a child consumed. After a throw it holds
            // only a partial count.
            Processed = 0;
            
            // ReadUInt32FromStream throws when Count is below 4. That means Count - 4 in the check
            // below is never negative.
            FullLen = ReadUInt32FromStream(Stream, Count);
            if (FullLen > (uint)(Count - 4))
            {
                throw new EElDCEncodingError("Invalid format");
            }
            Processed = Processed + 4;
            
            // Len receives 4 plus the string length, and FullLen limits the read to this node's
            // body. For "a", Len is 5 and FullLen drops from 17 to 12.
            Node.Name = ReadStringFromStream(Stream, (int) FullLen, ref Len);
            FullLen -= Len;
            Processed = Processed + Len;
            
            Node.Value = ReadStringFromStream(Stream, (int) FullLen, ref Len);
            FullLen -= Len;
            Processed = Processed + Len;
            
            // This reads the parameter block header and then takes its 4 bytes out of FullLen
            // before comparing. The parameter strings must fit in what remains of the node.
            Len = ReadUInt32FromStream(Stream, (int) FullLen);
            FullLen -= 4;
            if (Len > FullLen)
            {
                throw new EElDCEncodingError("Invalid format");
            }
            Processed = Processed + 4;
            // Every ReadStringFromStream call consumes at least 4 bytes or throws when fewer than
            // 4 remain in Len. So the loop always ends, and a block that doesn't split into whole
            // strings raises an error.
            while (Len > 0)
            {
                String C = ReadStringFromStream(Stream, (int) Len, ref Len2);
                Node.Params.Add(C);
                Len -= Len2;
                FullLen -= Len2;
                Processed = Processed + Len2;
            }
            
            // FullLen is at least 4 at this point, because the read just succeeded. So FullLen - 4
            // cannot wrap around as an unsigned value.
            Len = ReadUInt32FromStream(Stream, (int) FullLen);
            if (Len > FullLen - 4)
            {
                throw new EElDCEncodingError("Invalid format");
            }
            Processed = Processed + 4;
            while (Len > 0)
            {
                i = Node.AddNode();
                TElDCNode newNode = Node[i];
                // The child gets the child block length as its limit and reports its bytes in
                // Len2. For the 21-byte example node, Processed ends at 4 + 5 + 4 + 4 + 4 = 21.
                DecodeNode(newNode, Stream, (int) Len, ref Len2);
                // This guards against a child claiming more bytes than the block holds. Without
                // it, Len could wrap around as an unsigned value and the loop would keep reading.
                if (Len2 > Len)
                {
                    throw new EElDCEncodingError("Invalid format");
                }
                Len -= Len2;
                Processed = Processed + Len2;
            }

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TElDumperEventLevel.dleRelease)) {
                if (Node != null) {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                        "SBDCCanonEnc", "TElDCCanonEncoding", "DecodeNode",
                        "Node Name: " + Node.Name);
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                        "SBDCCanonEnc", "TElDCCanonEncoding", "DecodeNode",
                        "Node Value: " + Node.Value);
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                        "SBDCCanonEnc", "TElDCCanonEncoding", "DecodeNode",
                        "Node NodeCount: " + SBStrUtils.__Global.IntToStr(Node.NodeCount));
                }
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "DecodeNode",
                    "Processed: " + SBStrUtils.__Global.IntToStr(Processed));
            }
        }

        /// <summary>
        /// Reads the string from the source stream (common serialization format).
        /// </summary>
        /// <param name="Stream">The source stream.</param>
		/// <param name="MaxCount">The maximal number of bytes to be read.</param>
		/// <param name="Read">Returns the number of bytes actually read.</param>
        /// <returns>The read string.</returns>
        protected String ReadStringFromStream(Stream Stream, int MaxCount, ref uint Read)
        {
            uint Length;
            byte[] Temp = null;

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TElDumperEventLevel.dleRelease)) {
                if (Stream != null) {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DC",
                        "SBDCCanonEnc", "TElDCCanonEncoding", "ReadStringFromStream",
                        "Stream:");
                    SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "DC",
                        "SBDCCanonEnc", "TElDCCanonEncoding", "ReadStringFromStream",
                        Stream);
                }
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "ReadStringFromStream",
                    "MaxCount: " + SBStrUtils.__Global.IntToStr(MaxCount));
            }                                 

            // Read reports the header plus the string bytes, for example 4 + 1 = 5 for "a". This
            // is the value callers subtract from their remaining budget.
            Read = 0;
            
            Length = (uint)ReadUInt32FromStream(Stream, MaxCount);
            MaxCount -= 4;
            Read = Read + 4;
            // MaxCount is at least 0 here, because the header read requires 4 bytes. The
            // comparison ensures the string fits in what the caller allowed.
            if (Length > MaxCount)
            {
                throw new EElDCEncodingError("Invalid format");
            }
            SBUtils.__Global.SetLength(ref Temp, (int) Length);
            // A single Stream.Read call must return all Length bytes. If the stream delivers fewer
            // bytes in one call, this throws the same format error as truncated data.
            if (Stream.Read(Temp, 0, (Temp != null) ? ((System.Array)Temp).Length : 0) != Length)
            {
                throw new EElDCEncodingError("Invalid format");
            }
            Read = Read + Length;

            // The bytes are decoded as UTF-8, matching the StrToUTF8 call in EncodeString.
            String Result = SBStrUtils.__Global.UTF8ToStr(Temp);
           
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TElDumperEventLevel.dleRelease)) {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "ReadStringFromStream",
                    "Read: " + SBStrUtils.__Global.IntToStr(Read));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "ReadStringFromStream",
                    "Result: " + Result);            
            }
            return Result;            
        }

		/// <summary>
		/// Reads the UInt32 from the source stream (common serialization format).
		/// </summary>
		/// <param name="Stream">The source stream.</param>
		/// <param name="MaxCount">The maximal number of bytes to be read.</param>
        protected uint ReadUInt32FromStream(Stream Stream, int MaxCount)
        {
            byte[] Buffer = null;

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TElDumperEventLevel.dleRelease)) {
                if (Stream != null) {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DC",
                        "SBDCCanonEnc", "TElDCCanonEncoding", "ReadUInt32FromStream",
                        "Stream:");
                    SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "DC",
                        "SBDCCanonEnc", "TElDCCanonEncoding", "ReadUInt32FromStream",
                        Stream);
                }
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "ReadUInt32FromStream",
                    "MaxCount: " + SBStrUtils.__Global.IntToStr(MaxCount));
            }            

            // Every length header needs 4 bytes, so a budget under 4 is treated as malformed input
            // before the stream is touched.
            if (MaxCount < 4)
            {
                throw new EElDCEncodingError("Invalid format");                
            }
            
            SBUtils.__Global.SetLength(ref Buffer, 4);
            if (Stream.Read(Buffer, 0, (Buffer != null) ? ((System.Array)Buffer).Length : 0) != 4)
            {
                throw new EElDCEncodingError("Invalid format");                
            }
            // The 4 bytes are read in big-endian order. For example 00 00 01 02 gives 258.
            uint Result = SBUtils.__Global.GetDWordBEFromByteArray(Buffer, 0);
            
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TElDumperEventLevel.dleRelease)) {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC",
                    "SBDCCanonEnc", "TElDCCanonEncoding", "ReadUInt32FromStream",
                    "Result: " + SBStrUtils.__Global.IntToStr(Result));
            }     
            
            return Result;
        }

        public override void  Encode(TElDCNode Root, Stream Stream)
        {
            // The whole tree is built in memory first and then written with one Write call.
            byte[] Tmp = EncodeNode(Root);
            Stream.Write(Tmp, 0, (Tmp != null) ? ((System.Array)Tmp).Length : 0);
        }

        public override void  Decode(TElDCNode Root, Stream Stream, int Count)
        {
            int InCount = Count;
            uint Processed = 0;

            // A Count of 0 or less means "the rest of the stream". That case reads Length and
            // Position, so it needs a stream that supports seeking.
            if (Count <= 0)
            {
                InCount = (int)(Stream.Length - Stream.Position);
            }
            // The outer node's declared length is checked against InCount. The Processed total is
            // not used here.
            DecodeNode(Root, Stream, InCount, ref Processed);
        }
    }
}
