/*
 * Builds and parses the binary frames used for network requests and responses: a big-endian header
 * followed by a UTF-8 JSON payload. On the send side, ConvertToBinaryData serializes an object
 * through JsonManager and asks GetDataType and IsCompressionData for per-code values. It then has
 * CreateDataHeader lay out the header through OverwriteIntToBinary, and it can encrypt the whole
 * frame with Mcrypt's request key. On the receive side, DecodeResponseHeader decrypts with the
 * response key and ReadHeader walks fixed-width records until it meets a zero type byte, turning
 * each record into a dictionary keyed by HeaderDataKey strings. RemoveDataHeader decrypts the same
 * input again and returns every byte from a given start offset onward. HeaderDataSize fixes the
 * field widths and their order for both writer and reader, so changing one width changes both
 * sides at once.
 */
using System;
using System.Collections.Generic;

namespace TacNetwork
{
	/// <summary>
	/// Widths in bytes of each header field, in the order CreateDataHeader writes them and
	/// ReadHeader reads them. The four fields add up to 1+1+4+4 = 10 bytes at offsets 0 to 9. Total
	/// is 11, so the byte at offset 10 stays zero in a header built here, and that zero is the byte
	/// ReadHeader stops at after the first record.
	/// </summary>
	public class HeaderDataSize
	{
		/// <summary>
		/// The type field sits at offset 0, and ReadHeader also uses it as its "record present"
		/// flag: a value of 0 there ends the header.
		/// </summary>
		public static readonly int DataType = 1;
		public static readonly int IsCompression = 1;
		/// <summary>
		/// The start field takes 4 big-endian bytes at offsets 2 to 5, and CreateDataHeader stores
		/// Total (11) in it.
		/// </summary>
		public static readonly int DataStartPos = 4;
		/// <summary>
		/// The length field takes 4 big-endian bytes at offsets 6 to 9 and holds the payload's byte
		/// count.
		/// </summary>
		public static readonly int DataLength = 4;
		/// <summary>
		/// Total is both the size of the header buffer and the value written into the start field,
		/// so the payload of a frame built by ConvertToBinaryData begins at offset 11.
		/// </summary>
		public static readonly int Total = 11;
	}
	
	/// <summary>
	/// These are the dictionary keys under which ReadHeader stores each decoded field, so callers
	/// of DecodeResponseHeader must look values up by exactly these strings.
	/// </summary>
	public class HeaderDataKey
	{
		public static readonly string DataType = "type";
		public static readonly string IsCompression = "compress";
		public static readonly string DataStartPos = "start";
		public static readonly string DataLength = "length";
	}
	
	/// <summary>
	/// Every member shown here is static, so callers use the class directly and need no singleton
	/// instance for these operations.
	/// </summary>
	public class NetworkData : SingletonBase<NetworkData>
	{
		/// <summary>
		/// Writes _addNum into _header as a big-endian integer of 1, 2 or 4 bytes starting at
		/// _writeAddress. It keeps only the low-order bytes that fit: 300 written with length 1
		/// stores only 0x2C.
		/// </summary>
		public static void OverwriteIntToBinary(ref byte[] _header, int _addNum, int _writeAddress, int _dataLength)
		{
			//初期化
			byte fill = 0x00;
			// The span is zeroed first, so any _dataLength other than 1, 2 or 4 leaves the span
			// all zero instead of keeping old bytes. A span that runs past the end of the array
			// throws IndexOutOfRangeException here, before anything is written.
			for (int i = _writeAddress; i < (_writeAddress + _dataLength); i++)
			{
				_header[i] = fill;
			}
			
	    	if (_dataLength == 1)
	    	{
	    		// One byte keeps bits 0 to 7 only, so values of 256 and above wrap: 300 becomes
	    		// 0x2C.
	    		_header[_writeAddress] = (byte)(_addNum & 0xFF);
			}
			else if (_dataLength == 2)
			{
				// Two bytes, high byte first: 300 is written as 0x01, 0x2C.
				_header[_writeAddress] = (byte)((_addNum & 0xFF00) >> 8);
				_header[_writeAddress + 1] = (byte)(_addNum & 0xFF);
			}
			else if (_dataLength == 4)
			{
				// Four bytes, most significant first: 300 is written as 00 00 01 2C and -1 as FF
				// FF FF FF. ConvertBinaryToInt reads both back to the same int.
				_header[_writeAddress] = (byte)((_addNum & 0xFF000000) >> 24);
				_header[_writeAddress + 1] = (byte)((_addNum & 0xFF0000) >> 16);
				_header[_writeAddress + 2] = (byte)((_addNum & 0xFF00) >> 8);
				_header[_writeAddress + 3] = (byte)(_addNum & 0xFF);
			}
		}
	
		/// <summary>
		/// Maps a connection code to the value CreateDataHeader receives as its data type. Every
		/// case returns either NodeRoot or NodeChara, and any code without a case falls through to
		/// NodeRoot.
		/// </summary>
		public static ResponseDataType GetDataType(ConnectionCode _code)
		{
			switch (_code)
			{
	            // Each case in this first block returns NodeRoot, the same value as the fallback
	            // at the end, so the block gives the same result as leaving these codes out.
	            case ConnectionCode.acd1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.acd1120: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.chl1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.chl1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.chl1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.usr110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.usr210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.usr1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.usr1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.usr1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.usr1230: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.usr1240: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.usr1250: return ResponseDataType.NodeRoot; break;
				case ConnectionCode.wsc1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.wsc1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.wsc2110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.wsc2120: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mch1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mch1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mch1211: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mch1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mch1240: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mch1250: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mch1260: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mch3130: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqb1230: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqb1240: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqb1250: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mbt1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mbt1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mbt1230: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mbt1240: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mbt1250: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mbt1260: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mbt1270: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mem1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqm1120: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqm1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqm1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqm1221: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqm1230: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqm1240: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqm1250: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqm1260: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqm1270: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqb1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqb1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.mqb1260: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.msn1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.qst1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.qst1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.qst1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.dec1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.dec1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.dec1230: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.dec1240: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.dec1250: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.dec1260: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.rcp1210: return ResponseDataType.NodeRoot; break;
				case ConnectionCode.rcp1110: return ResponseDataType.NodeRoot; break;//2014/11/13
	            case ConnectionCode.crd1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.crd1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.crd1230: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.crd1240: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.crd1250: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.hom1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.fdr1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.fdr1120: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.fdr1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.fdr1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.fdr1230: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.sch1110: return ResponseDataType.NodeRoot; break;//CPCxv10
	            case ConnectionCode.itm1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.itm1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.bok1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.gac1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.gac1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.gft1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.gft1120: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.gft1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.cft1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.cft1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.pnt1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.pnt1111: return ResponseDataType.NodeRoot; break;//CPCxv10
	            case ConnectionCode.pnt1120: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.pnt1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.pnt1211: return ResponseDataType.NodeRoot; break;//CPCxv10
	            case ConnectionCode.pnt1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.pnt1230: return ResponseDataType.NodeRoot; break;//CPCxv10
	            case ConnectionCode.lgn1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.shp1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.shp1210: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.prm1210: return ResponseDataType.NodeRoot; break;//CPCxv10
	            case ConnectionCode.prm1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.prm1230: return ResponseDataType.NodeRoot; break;//CPCxv10
	            case ConnectionCode.prm1240: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.prm1250: return ResponseDataType.NodeRoot; break;//CPCxv10
	            case ConnectionCode.prm1260: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.prm1262: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.prm1264: return ResponseDataType.NodeRoot; break;
				case ConnectionCode.prm1270: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.prm1280: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.lby1210: return ResponseDataType.NodeRoot; break;//CPCxv10
	            case ConnectionCode.lby1220: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.lby1230: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.rep1110: return ResponseDataType.NodeRoot; break;//CPCxv10
	            case ConnectionCode.rep1130: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.prf1110: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.udt120: return ResponseDataType.NodeRoot; break;
	            case ConnectionCode.rut110: return ResponseDataType.NodeRoot; break;//CPCxv10
	            // From here on, the listed codes return NodeChara. This block is the only part of
	            // the switch whose result differs from the fallback, so a new code needs a case
	            // only if it belongs here.
	            case ConnectionCode.chr110: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gvg110: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gvg120: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gvg130: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gvg140: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gvg210: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gvg220: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gvg230: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gvg240: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.qst110: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.qst120: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.qst210: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.qst220: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.qst230: return ResponseDataType.NodeChara; break;//CPCxv10
				case ConnectionCode.shp210: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld110: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld115: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld120: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld125: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld130: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld140: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld150: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld160: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld170: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld180: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld190: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld210: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld220: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld230: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld240: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld250: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld260: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld270: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gld410: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.wpn110: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.wpn210: return ResponseDataType.NodeChara; break;//CPCxv10
				case ConnectionCode.wpn220: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.wpn230: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.wpn240: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.wpn410: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.pnt110: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.pnt111: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.pnt230: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.pnt240: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gft210: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gft220: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gft410: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.dbg110: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.dbg210: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.dbg211: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.dbg212: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.dbg213: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gac110: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gac210: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.gac220: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.eqp210: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.eqp220: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.eqp230: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.sch110: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.sch115: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.sch210: return ResponseDataType.NodeChara; break;//CPCxv10
	            case ConnectionCode.avt210: return ResponseDataType.NodeChara; break;//CPCxv10
				case ConnectionCode.skl210: return ResponseDataType.NodeChara; break;//2014/11/13
			}
			// This fallback covers every code without a case, including enum members added later.
			return ResponseDataType.NodeRoot;
		}
		
		/// <summary>
		/// Returns the value CreateDataHeader receives as its compression flag. Every case, and the
		/// fallback, returns 0, so the result is 0 for any code until one of these cases is
		/// changed.
		/// </summary>
		public static int IsCompressionData(ConnectionCode _code)
		{
			switch (_code)
			{
	            case ConnectionCode.acd1110: return 0; break;
	            case ConnectionCode.acd1120: return 0; break;
	            case ConnectionCode.chl1110: return 0; break;
	            case ConnectionCode.chl1210: return 0; break;
	            case ConnectionCode.chl1220: return 0; break;
	            case ConnectionCode.usr110: return 0; break;
	            case ConnectionCode.usr210: return 0; break;
	            case ConnectionCode.usr1110: return 0; break;
	            case ConnectionCode.usr1210: return 0; break;
	            case ConnectionCode.usr1220: return 0; break;
	            case ConnectionCode.usr1230: return 0; break;
	            case ConnectionCode.usr1240: return 0; break;
	            case ConnectionCode.usr1250: return 0; break;
	            case ConnectionCode.wsc1210: return 0; break;
	            case ConnectionCode.wsc1220: return 0; break;
	            case ConnectionCode.wsc2110: return 0; break;
	            case ConnectionCode.wsc2120: return 0; break;
	            case ConnectionCode.mch1110: return 0; break;
	            case ConnectionCode.mch1210: return 0; break;
	            case ConnectionCode.mch1211: return 0; break;
	            case ConnectionCode.mch1220: return 0; break;
	            case ConnectionCode.mch1240: return 0; break;
	            case ConnectionCode.mch1250: return 0; break;
	            case ConnectionCode.mch1260: return 0; break;
	            case ConnectionCode.mch3130: return 0; break;
	            case ConnectionCode.msn1210: return 0; break;
	            case ConnectionCode.mbt1210: return 0; break;
	            case ConnectionCode.mbt1250: return 0; break;
	            case ConnectionCode.mbt1260: return 0; break;
	            case ConnectionCode.mbt1270: return 0; break;
	            case ConnectionCode.mqb1230: return 0; break;
	            case ConnectionCode.mqb1240: return 0; break;
	            case ConnectionCode.mqb1250: return 0; break;
	            case ConnectionCode.qst1110: return 0; break;
	            case ConnectionCode.qst1210: return 0; break;
	            case ConnectionCode.qst1220: return 0; break;
	            case ConnectionCode.mbt1220: return 0; break;
	            case ConnectionCode.mbt1230: return 0; break;
	            case ConnectionCode.mem1210: return 0; break;
	            case ConnectionCode.mqm1120: return 0; break;
	            case ConnectionCode.mqm1210: return 0; break;
	            case ConnectionCode.mqm1220: return 0; break;
	            case ConnectionCode.mqm1221: return 0; break;
	            case ConnectionCode.mqm1230: return 0; break;
	            case ConnectionCode.mqm1240: return 0; break;
	            case ConnectionCode.mqm1250: return 0; break;
	            case ConnectionCode.mqm1260: return 0; break;
	            case ConnectionCode.mqm1270: return 0; break;
	            case ConnectionCode.mqb1210: return 0; break;
	            case ConnectionCode.mqb1220: return 0; break;
	            case ConnectionCode.mqb1260: return 0; break;
	            case ConnectionCode.mbt1240: return 0; break;
	            case ConnectionCode.dec1210: return 0; break;
	            case ConnectionCode.dec1220: return 0; break;
	            case ConnectionCode.dec1230: return 0; break;
	            case ConnectionCode.dec1240: return 0; break;
	            case ConnectionCode.dec1250: return 0; break;
	            case ConnectionCode.dec1260: return 0; break;
	            case ConnectionCode.rcp1110: return 0; break;
	            case ConnectionCode.rcp1210: return 0; break;
	            case ConnectionCode.crd1210: return 0; break;
	            case ConnectionCode.crd1220: return 0; break;
	            case ConnectionCode.crd1230: return 0; break;
	            case ConnectionCode.crd1240: return 0; break;
	            case ConnectionCode.crd1250: return 0; break;
	            case ConnectionCode.hom1210: return 0; break;
	            case ConnectionCode.fdr1110: return 0; break;
	            case ConnectionCode.fdr1120: return 0; break;
	            case ConnectionCode.fdr1210: return 0; break;
	            case ConnectionCode.fdr1220: return 0; break;
	            case ConnectionCode.fdr1230: return 0; break;
	            case ConnectionCode.sch1110: return 0; break;//CPCxv10
	            case ConnectionCode.itm1210: return 0; break;
	            case ConnectionCode.itm1220: return 0; break;
	            case ConnectionCode.bok1110: return 0; break;
	            case ConnectionCode.gac1110: return 0; break;
	            case ConnectionCode.gac1210: return 0; break;
	            case ConnectionCode.gft1110: return 0; break;
	            case ConnectionCode.gft1120: return 0; break;
	            case ConnectionCode.gft1210: return 0; break;
	            case ConnectionCode.cft1110: return 0; break;
	            case ConnectionCode.cft1210: return 0; break;
	            case ConnectionCode.pnt1110: return 0; break;
	            case ConnectionCode.pnt1111: return 0; break;//CPCxv10
	            case ConnectionCode.pnt1120: return 0; break;
	            case ConnectionCode.pnt1210: return 0; break;
	            case ConnectionCode.pnt1211: return 0; break;//CPCxv10
	            case ConnectionCode.pnt1220: return 0; break;
	            case ConnectionCode.pnt1230: return 0; break;//CPCxv10
	            case ConnectionCode.lgn1110: return 0; break;
	            case ConnectionCode.shp1110: return 0; break;
	            case ConnectionCode.shp1210: return 0; break;
	            case ConnectionCode.prm1210: return 0; break;//CPCxv10
	            case ConnectionCode.prm1220: return 0; break;
	            case ConnectionCode.prm1230: return 0; break;//CPCxv10
	            case ConnectionCode.prm1240: return 0; break;
	            case ConnectionCode.prm1250: return 0; break;//CPCxv10
	            case ConnectionCode.prm1260: return 0; break;
	            case ConnectionCode.prm1262: return 0; break;
	            case ConnectionCode.prm1264: return 0; break;
	            case ConnectionCode.prm1270: return 0; break;
	            case ConnectionCode.prm1280: return 0; break;
	            case ConnectionCode.lby1210: return 0; break;//CPCxv10
	            case ConnectionCode.lby1220: return 0; break;
	            case ConnectionCode.lby1230: return 0; break;
	            case ConnectionCode.rep1110: return 0; break;//CPCxv10
	            case ConnectionCode.rep1130: return 0; break;
	            case ConnectionCode.prf1110: return 0; break;
	            case ConnectionCode.udt120: return 0; break;
				case ConnectionCode.rut110: return 0; break;//CPCxv10
	            case ConnectionCode.chr110: return 0; break;//CPCxv10
	            case ConnectionCode.gvg110: return 0; break;//CPCxv10
	            case ConnectionCode.gvg120: return 0; break;//CPCxv10
	            case ConnectionCode.gvg130: return 0; break;//CPCxv10
	            case ConnectionCode.gvg140: return 0; break;//CPCxv10
	            case ConnectionCode.gvg210: return 0; break;//CPCxv10
	            case ConnectionCode.gvg220: return 0; break;//CPCxv10
	            case ConnectionCode.gvg230: return 0; break;//CPCxv10
	            case ConnectionCode.gvg240: return 0; break;//CPCxv10
	            case ConnectionCode.qst110: return 0; break;//CPCxv10
	            case ConnectionCode.qst120: return 0; break;//CPCxv10
	            case ConnectionCode.qst210: return 0; break;//CPCxv10
	            case ConnectionCode.qst220: return 0; break;//CPCxv10
	            case ConnectionCode.qst230: return 0; break;//CPCxv10
	            case ConnectionCode.shp210: return 0; break;//CPCxv10
	            case ConnectionCode.gld110: return 0; break;//CPCxv10
	            case ConnectionCode.gld115: return 0; break;//CPCxv10
	            case ConnectionCode.gld120: return 0; break;//CPCxv10
	            case ConnectionCode.gld125: return 0; break;//CPCxv10
	            case ConnectionCode.gld130: return 0; break;//CPCxv10
	            case ConnectionCode.gld140: return 0; break;//CPCxv10
	            case ConnectionCode.gld150: return 0; break;//CPCxv10
	            case ConnectionCode.gld160: return 0; break;//CPCxv10
	            case ConnectionCode.gld170: return 0; break;//CPCxv10
	            case ConnectionCode.gld180: return 0; break;//CPCxv10
	            case ConnectionCode.gld190: return 0; break;//CPCxv10
	            case ConnectionCode.gld210: return 0; break;//CPCxv10
	            case ConnectionCode.gld220: return 0; break;//CPCxv10
	            case ConnectionCode.gld230: return 0; break;//CPCxv10
	            case ConnectionCode.gld240: return 0; break;//CPCxv10
	            case ConnectionCode.gld250: return 0; break;//CPCxv10
	            case ConnectionCode.gld260: return 0; break;//CPCxv10
	            case ConnectionCode.gld270: return 0; break;//CPCxv10
	            case ConnectionCode.gld410: return 0; break;//CPCxv10
	            case ConnectionCode.wpn110: return 0; break;//CPCxv10
	            case ConnectionCode.wpn210: return 0; break;//CPCxv10
	            case ConnectionCode.wpn220: return 0; break;//CPCxv10
	            case ConnectionCode.wpn230: return 0; break;//CPCxv10
	            case ConnectionCode.wpn240: return 0; break;//CPCxv10
	            case ConnectionCode.wpn410: return 0; break;//CPCxv10
	            case ConnectionCode.pnt110: return 0; break;//CPCxv10
	            case ConnectionCode.pnt111: return 0; break;//CPCxv10
	            case ConnectionCode.pnt230: return 0; break;//CPCxv10
	            case ConnectionCode.pnt240: return 0; break;//CPCxv10
	            case ConnectionCode.gft210: return 0; break;//CPCxv10
	            case ConnectionCode.gft220: return 0; break;//CPCxv10
	            case ConnectionCode.gft410: return 0; break;//CPCxv10
	            case ConnectionCode.dbg110: return 0; break;//CPCxv10
	            case ConnectionCode.dbg210: return 0; break;//CPCxv10
	            case ConnectionCode.dbg211: return 0; break;//CPCxv10
	            case ConnectionCode.dbg212: return 0; break;//CPCxv10
	            case ConnectionCode.dbg213: return 0; break;//CPCxv10
	            case ConnectionCode.gac110: return 0; break;//CPCxv10
	            case ConnectionCode.gac210: return 0; break;//CPCxv10
	            case ConnectionCode.gac220: return 0; break;//CPCxv10
				case ConnectionCode.skl210: return 0; break;
	            case ConnectionCode.eqp210: return 0; break;//CPCxv10
	            case ConnectionCode.eqp220: return 0; break;//CPCxv10
	            case ConnectionCode.eqp230: return 0; break;//CPCxv10
	            case ConnectionCode.sch110: return 0; break;//CPCxv10
	            case ConnectionCode.sch115: return 0; break;//CPCxv10
	            case ConnectionCode.sch210: return 0; break;//CPCxv10
	            case ConnectionCode.avt210: return 0; break;//CPCxv10
			}
			// The fallback for codes without a case is also 0.
			return 0;
		}

		/// <summary>
		/// Builds the Total-byte header for one record. The type goes at offset 0, the compression
		/// flag at 1, the 4-byte start offset at 2 to 5 and the 4-byte payload length at 6 to 9,
		/// while offset 10 is left zero. Example: a _jsonLength of 300 gives the bytes 01 00 00 00
		/// 00 0B 00 00 01 2C 00.
		/// </summary>
		public static byte[] CreateDataHeader(int _dataType, int _isCompression, int _jsonLength)
		{
			//初期化
			byte fill = 0x00;
			// The header is sized from HeaderDataSize.Total and filled with zeros, so any byte no
			// field writes stays 0. That includes the trailing byte at offset 10, which acts as
			// the stop marker.
			byte[] header = new byte[HeaderDataSize.Total];
			for (int i = 0; i < header.Length; i++)
			{
				header[i] = fill;
			}
										
			// writePos advances by each field's width, so the offsets follow the order of the
			// HeaderDataSize fields: 0, 1, 2, 6.
			int writePos = 0;
			// The type byte is written as the constant 1. Any nonzero value is what makes
			// ReadHeader treat the bytes at this offset as a record.
			OverwriteIntToBinary(ref header, 1, writePos, HeaderDataSize.DataType);
			writePos += HeaderDataSize.DataType;
			
			// The compression byte is written as the constant 0.
			OverwriteIntToBinary(ref header, 0, writePos, HeaderDataSize.IsCompression);
			writePos += HeaderDataSize.IsCompression;
			
			// The start field receives Total (11), the offset where ConvertToBinaryData places the
			// payload right after this header.
			OverwriteIntToBinary(ref header, HeaderDataSize.Total, writePos, HeaderDataSize.DataStartPos);
			writePos += HeaderDataSize.DataStartPos;
			
			// The payload length goes in big-endian at offsets 6 to 9, which a reader decodes with
			// ConvertBinaryToInt using the same width.
			OverwriteIntToBinary(ref header, _jsonLength, writePos, HeaderDataSize.DataLength);
			writePos += HeaderDataSize.DataLength;
			
			// When this returns, byte 10 is still zero, which ends ReadHeader's record chain after
			// one record.
			return header;
		}
		
		/// <summary>
		/// Serializes the object to JSON, prefixes the header and optionally encrypts the whole
		/// buffer, header included. The length field is set from the byte count of the UTF-8
		/// payload that is appended.
		/// </summary>
		public static byte[] ConvertToBinaryData (object _postDataFormat, ConnectionCode _code, bool useMcrypt = false)
		{
			// The object is turned into a JSON string first, and both the header length and the
			// payload come from that string.
			string json = JsonManager.ConvertToJson(_postDataFormat);
			// The length must be a byte count, not a character count: "é" is one character but two
			// UTF-8 bytes. That is why the header length is taken from dataBytes.
			byte[] dataBytes = System.Text.Encoding.UTF8.GetBytes(json);
			// The per-code lookups supply the type and compression arguments, and the UTF-8 byte
			// count supplies the length field.
			byte[] header = NetworkData.CreateDataHeader((int)NetworkData.GetDataType(_code), NetworkData.IsCompressionData(_code), dataBytes.Length);
			
			// The frame holds the header followed directly by the payload. For the JSON "{}" that
			// is 11 + 2 = 13 bytes, with the payload at offset 11 as the start field says.
			byte[] responseByte = new byte[header.Length + dataBytes.Length];
			header.CopyTo(responseByte, 0);
			dataBytes.CopyTo(responseByte, header.Length);

			// When requested, the whole frame, header included, is encoded with the request key.
			// Responses are decoded with a separate ResponseCryptKey constant.
			if(useMcrypt) {
				byte[] mcrypt = new Mcrypt().encode ( responseByte, Mcrypt.ReqestCryptKey);
				return mcrypt;
			}

			// Without encryption (the default), the plain header-plus-payload frame is returned.
			return responseByte;
		}
		
		/// <summary>
		/// Decrypts the whole response with Mcrypt's response key, then reads header records from
		/// offset 0. It returns one dictionary per record, keyed by the HeaderDataKey strings, and
		/// writes through headerLength the offset where reading stopped.
		/// </summary>
		public static List<Dictionary<string, int>> DecodeResponseHeader (byte[] _responseBytes, ref int headerLength)
		{
			//decode
			byte[] decodedBytes = new Mcrypt().decode ( _responseBytes, Mcrypt.ResponseCryptKey);

			// This list is filled by ReadHeader in the order the records appear in the decoded
			// bytes.
			List<Dictionary<string, int>> paramArray = new List<Dictionary<string, int>>();
			// headerLength becomes the offset of the zero byte that ended the chain. For a buffer
			// laid out like CreateDataHeader's it is 10, while that record's "start" value is 11,
			// so the payload offset comes from the dictionary and not from headerLength.
			headerLength = ReadHeader(ref paramArray, decodedBytes, 0);
			return paramArray;
		}
		
		/// <summary>
		/// Reads one 10-byte record at _address, appends it to _paramArray and calls itself at the
		/// next offset. It stops when the byte at the current offset is 0 and returns that offset.
		/// Recursion depth equals the number of records.
		/// </summary>
		private static int ReadHeader (ref List<Dictionary<string, int>> _paramArray, byte[] _decodedBytes, int _address)
		{
			Dictionary<string, int> paramDic = new Dictionary<string, int>();
			int nowAddress = _address;
			
			// The flag is read at the record's own first byte, the same byte that is stored as the
			// type just below.
			int nextFlag = ConvertBinaryToInt(_decodedBytes, _address, HeaderDataSize.DataType);
			// A zero byte here ends the chain. If the buffer ends before a zero byte appears, the
			// reads below throw IndexOutOfRangeException.
			if (nextFlag == 0)
			{
				return nowAddress;
			}
			
			// This reads the flag byte a second time as the type, so every stored type is nonzero.
			paramDic.Add(HeaderDataKey.DataType, ConvertBinaryToInt(_decodedBytes, nowAddress, HeaderDataSize.DataType));
			nowAddress += HeaderDataSize.DataType;
			
			paramDic.Add(HeaderDataKey.IsCompression, ConvertBinaryToInt(_decodedBytes, nowAddress, HeaderDataSize.IsCompression));
			nowAddress += HeaderDataSize.IsCompression;
			
			paramDic.Add(HeaderDataKey.DataStartPos, ConvertBinaryToInt(_decodedBytes, nowAddress, HeaderDataSize.DataStartPos));
			nowAddress += HeaderDataSize.DataStartPos;
			
			paramDic.Add(HeaderDataKey.DataLength, ConvertBinaryToInt(_decodedBytes, nowAddress, HeaderDataSize.DataLength));
			nowAddress += HeaderDataSize.DataLength;
			
			// Each call builds a fresh dictionary, so the four Add calls never meet a duplicate
			// key.
			_paramArray.Add(paramDic);

			// This continues at the byte after the length field: two records lead to a check at
			// offset 20.
			return ReadHeader(ref _paramArray, _decodedBytes, nowAddress);
		}
		
		/// <summary>
		/// Reads a big-endian integer of 1, 2 or 4 bytes at address, the inverse of
		/// OverwriteIntToBinary. Any other size returns 0.
		/// </summary>
		private static int ConvertBinaryToInt (byte[] _decodedBytes, int address, int size)
		{
			int returnVal = 0;
			
			if (size == 1)
			{
				// A single byte always yields a value from 0 to 255.
				returnVal = _decodedBytes[address];
			}
			else if (size == 2)
			{
				// Example: bytes 01 2C give (1 << 8) | 44 = 300.
				returnVal = (_decodedBytes[address] << 8) | _decodedBytes[address+1];
			}
			else if (size == 4)
			{
				// Example: 00 00 01 2C gives 300. Because the first byte is shifted into the sign
				// bit, a first byte of 0x80 or more gives a negative int, and FF FF FF FF gives
				// -1.
				returnVal = (_decodedBytes[address] << 24) | (_decodedBytes[address+1] << 16) | (_decodedBytes[address+2] << 8) | _decodedBytes[address+3];
			}
			
			// Sizes other than 1, 2 or 4 skip every branch and return 0.
			return returnVal;
		}

		/// <summary>
		/// Returns the bytes from _startPos to the end of the decrypted response. It decrypts its
		/// argument with the response key itself, so it expects the same still-encoded bytes that
		/// DecodeResponseHeader takes.
		/// </summary>
		public static byte[] RemoveDataHeader (byte[] _decodedBytes, int _startPos)
		{
			// This repeats the decode that DecodeResponseHeader performs, working on the same
			// input.
			byte[] oridinalBytes = new Mcrypt().decode ( _decodedBytes, Mcrypt.ResponseCryptKey);

			// Everything after _startPos is copied, and the header's length field does not limit
			// it. A 40-byte decoded buffer with start 11 yields 29 bytes.
			int length = oridinalBytes.Length - _startPos;
			// If _startPos equals the decoded length, the result is an empty array. If it is
			// larger, the negative size makes this allocation throw OverflowException.
			byte[] dataBytes = new byte[length];
			Buffer.BlockCopy(oridinalBytes, _startPos, dataBytes, 0, length);
			return dataBytes;
		}
	}
}
