// Stand-in for the PDF engine: the PDF standard security handler (passwords, permissions and the RC4, AES-128 and AES-256 ciphers of encrypted files).
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Mirilix.PDF.Security
{
	/// <summary>
	/// The standard security handler of the PDF format (ISO 32000-2, 7.6.4): a file written with passwords is
	/// encrypted at the level picked, 128-bit RC4 (revision 3), 128-bit AES (revision 4, AESV2) or 256-bit AES
	/// (revision 6, AESV3); files of revisions 2 to 4 and 6 are read.
	/// </summary>
	internal sealed class StandardSecurity
	{
		static readonly byte[] s_oPad = {
			0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
			0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };

		public byte[] O, U, ID, OE, UE, Perms;
		/// <summary>The number of the file's /Encrypt object (null for one to be written).</summary>
		public string Number;
		public int P, R = 3, Length = 16;
		public bool Aes;
		/// <summary>The file key, once a password has given it.</summary>
		public byte[] Key;

		/// <summary>The security of a file to be written at the level with these passwords (the permissions password
		/// defaults to the open password) and permissions.</summary>
		public static StandardSecurity Create (string pUserPassword, string pOwnerPassword, DocSecurityFlags pFlags, EncryptionLevelEnum pLevel)
		{
			var s = new StandardSecurity { ID = RandomNumberGenerator.GetBytes (16), P = ToP (pFlags), R = pLevel == EncryptionLevelEnum.RC4_128 ? 3 : pLevel == EncryptionLevelEnum.AES_128 ? 4 : 6,
				Aes = pLevel != EncryptionLevelEnum.RC4_128 };
			string owner = string.IsNullOrEmpty (pOwnerPassword) ? pUserPassword : pOwnerPassword;
			if (s.R == 6) {
				// Algorithms 8, 9 and 10: a random file key, wrapped under each password's hash; /Perms the permissions under the key
				s.Key = RandomNumberGenerator.GetBytes (s.Length = 32);
				byte[] user = Utf8 (pUserPassword), uSalts = RandomNumberGenerator.GetBytes (16), oSalts = RandomNumberGenerator.GetBytes (16);
				s.U = Hash (user, uSalts [..8], new byte [0]).Concat (uSalts).ToArray ();
				s.UE = Wrap (Hash (user, uSalts [8..], new byte [0]), s.Key, true);
				s.O = Hash (Utf8 (owner), oSalts [..8], s.U).Concat (oSalts).ToArray ();
				s.OE = Wrap (Hash (Utf8 (owner), oSalts [8..], s.U), s.Key, true);
				using (var aes = System.Security.Cryptography.Aes.Create ()) {
					aes.Key = s.Key;
					s.Perms = aes.EncryptEcb (BitConverter.GetBytes (s.P).Concat (new byte [] { 255, 255, 255, 255, (byte) 'T', (byte) 'a', (byte) 'd', (byte) 'b' })
						.Concat (RandomNumberGenerator.GetBytes (4)).ToArray (), PaddingMode.None);
				}
				return s;
			}
			s.O = s.ComputeO (owner, pUserPassword);
			s.Key = s.ComputeKey (Padded (pUserPassword));
			s.U = s.ComputeU (s.Key);
			return s;
		}

		/// <summary>The security of a file's /Encrypt dictionary, an object of its own or in the trailer itself (null when
		/// the file has none); throws for a handler or revision not known here.</summary>
		public static StandardSecurity Read (string pTrailerAndCatalog, Func<string, string> pObject)
		{
			var e = Regex.Match (pTrailerAndCatalog, @"/Encrypt\s*(?:(\d+)\s+\d+\s+R|<<)");
			if (!e.Success)
				return null;
			string d = e.Groups [1].Success ? pObject (e.Groups [1].Value) ?? "" : DictionaryAt (pTrailerAndCatalog, e.Index + e.Length - 2);
			int Int (string pKey, int pDefault) { var m = Regex.Match (d, "/" + pKey + @"\s+(-?\d+)"); return m.Success ? (int) long.Parse (m.Groups [1].Value) : pDefault; }
			var s = new StandardSecurity { Number = e.Groups [1].Success ? e.Groups [1].Value : null, R = Int ("R", 2), Length = Int ("Length", 40) / 8, P = Int ("P", -1),
				Aes = Regex.IsMatch (d, @"/CFM\s*/AESV[23]") };
			if (!Regex.IsMatch (d, @"/Filter\s*/Standard") || s.R < 2 || s.R == 5 || s.R > 6)
				throw new NotSupportedException ("security handler " + d);
			// the key's length: 40 bits for revision 2, 128 for AES-128 (whatever /Length a crypt filter gives first), 256 for AES-256
			if (s.R != 3)
				s.Length = s.R == 2 ? 5 : s.R == 4 ? 16 : 32;
			s.O = Bytes (d, "O");
			s.U = Bytes (d, "U");
			s.OE = Bytes (d, "OE");
			s.UE = Bytes (d, "UE");
			s.Perms = Bytes (d, "Perms");
			var id = Regex.Match (pTrailerAndCatalog, @"/ID\s*\[\s*<([0-9A-Fa-f]*)>");
			s.ID = id.Success ? Convert.FromHexString (id.Groups [1].Value) : new byte [0];
			return s;
		}

		/// <summary>The file key for the password: as the open password, then as the permissions password (owner true);
		/// null when it is neither.</summary>
		public byte[] Check (string pPassword, out bool pOwner) => Check (pPassword, out pOwner, out _);

		/// <summary>The same; pUserPassword gets the open password when the permissions password was given (for 256-bit
		/// AES, which does not keep it, the password given where the open password is not empty).</summary>
		public byte[] Check (string pPassword, out bool pOwner, out string pUserPassword)
		{
			pOwner = false;
			pUserPassword = pPassword;
			if (R == 6) {
				// Algorithms 11 and 12: the password's hash with the validation salt, then the file key unwrapped with the key salt
				byte[] password = Utf8 (pPassword), u = U.Take (48).ToArray ();
				pOwner = Hash (password, O [32..40], u).SequenceEqual (O.Take (32));
				if (pOwner && Hash (new byte [0], U [32..40], new byte [0]).SequenceEqual (U.Take (32)))
					pUserPassword = "";
				if (!pOwner && !Hash (password, U [32..40], new byte [0]).SequenceEqual (U.Take (32)))
					return null;
				return Wrap (pOwner ? Hash (password, O [40..48], u) : Hash (password, U [40..48], new byte [0]), pOwner ? OE : UE, false);
			}
			var key = ComputeKey (Padded (pPassword));
			if (Opens (key))
				return key;
			// the permissions password gives the open password back out of /O
			byte[] user = O, rc4 = OwnerKey (pPassword);
			for (int i = R == 2 ? 0 : 19; i >= 0; i--)
				user = Rc4 (rc4.Select (b => (byte) (b ^ i)).ToArray (), user);
			key = ComputeKey (user);
			pOwner = Opens (key);
			int length = Enumerable.Range (0, 33).First (n => n == 32 || user.Skip (n).SequenceEqual (s_oPad.Take (32 - n)));
			pUserPassword = Encoding.Latin1.GetString (user, 0, length);
			return pOwner ? key : null;
		}

		/// <summary>Whether the file key gives the file's /U (its first 16 bytes from revision 3 on).</summary>
		bool Opens (byte[] pKey) => ComputeU (pKey).Take (R == 2 ? 32 : 16).SequenceEqual (U.Take (R == 2 ? 32 : 16));

		/// <summary>Whether the file has a permissions password other than its open password.</summary>
		public bool HasOwnPermissionsPassword (string pUserPassword)
			=> R == 6 ? !Hash (Utf8 (pUserPassword), O [32..40], U.Take (48).ToArray ()).SequenceEqual (O.Take (32)) : !ComputeO (pUserPassword, pUserPassword).SequenceEqual (O);

		/// <summary>A string or stream of object pNumber encrypted or decrypted with the file key (the object's own key
		/// made from it, but for 256-bit AES).</summary>
		public byte[] Crypt (int pNumber, byte[] pData, bool pEncrypt)
		{
			var seed = Key.Concat (new [] { (byte) pNumber, (byte) (pNumber >> 8), (byte) (pNumber >> 16), (byte) 0, (byte) 0 })
				.Concat (Aes ? Encoding.ASCII.GetBytes ("sAlT") : new byte [0]).ToArray ();
			var key = R == 6 ? Key : MD5.HashData (seed).Take (Math.Min (Key.Length + 5, 16)).ToArray ();
			if (!Aes)
				return Rc4 (key, pData);
			using (var aes = System.Security.Cryptography.Aes.Create ()) {
				aes.Key = key;
				if (pEncrypt) {
					var iv = RandomNumberGenerator.GetBytes (16);
					return iv.Concat (aes.EncryptCbc (pData, iv)).ToArray ();
				}
				return pData.Length < 16 ? new byte [0] : aes.DecryptCbc (pData.AsSpan (16), pData.AsSpan (0, 16));
			}
		}

		/// <summary>An object's body (as Latin-1 text) with each of its strings and its stream encrypted or decrypted; the
		/// strings are written back in hex.</summary>
		public string Transform (int pNumber, string pBody, bool pEncrypt)
		{
			var sb = new StringBuilder ();
			for (int i = 0; i < pBody.Length; i++) {
				char c = pBody [i];
				if (c == '(' || c == '<' && (i + 1 >= pBody.Length || pBody [i + 1] != '<')) {
					int end;
					var data = c == '(' ? LiteralAt (pBody, i, out end) : Convert.FromHexString (HexAt (pBody, i, out end));
					sb.Append ('<').Append (Convert.ToHexString (Crypt (pNumber, data, pEncrypt))).Append ('>');
					i = end;
				} else if (c == '<') {
					sb.Append ("<<");
					i++;
				} else if (c == 's' && string.CompareOrdinal (pBody, i, "stream", 0, 6) == 0 && (i == 0 || !char.IsLetter (pBody [i - 1]))) {
					var start = Regex.Match (pBody.Substring (i), @"^stream\r?\n");
					int stop = pBody.LastIndexOf ("endstream", StringComparison.Ordinal);
					if (!start.Success || stop < i + start.Length) {
						sb.Append (c);
						continue;
					}
					// the data's length is the dictionary's /Length where given directly, else up to the end of line before endstream
					int from = i + start.Length, count = stop - from;
					var length = Regex.Match (sb.ToString (), @"/Length\s+(\d+)(?!\s+\d+\s+R)");
					if (length.Success && int.Parse (length.Groups [1].Value) <= count)
						count = int.Parse (length.Groups [1].Value);
					else
						count = pBody.Substring (from, count).TrimEnd ('\r', '\n').Length;
					var data = Crypt (pNumber, Encoding.Latin1.GetBytes (pBody.Substring (from, count)), pEncrypt);
					string head = Regex.Replace (sb.ToString (), @"/Length\s+\d+(\s+\d+\s+R)?", "/Length " + data.Length);
					return head + "stream\n" + Encoding.Latin1.GetString (data) + "\nendstream" + pBody.Substring (stop + 9);
				} else
					sb.Append (c);
			}
			return sb.ToString ();
		}

		static string HexAt (string pText, int pStart, out int pEnd)
		{
			pEnd = pText.IndexOf ('>', pStart);
			if (pEnd < 0)
				pEnd = pText.Length - 1;
			string hex = Regex.Replace (pText.Substring (pStart + 1, pEnd - pStart - 1), @"\s", "");
			return hex.Length % 2 == 1 ? hex + "0" : hex;
		}

		/// <summary>The bytes of the literal string whose "(" is at pStart (its escapes undone); pEnd gets its ")".</summary>
		internal static byte[] LiteralAt (string pText, int pStart, out int pEnd)
		{
			var bytes = new System.Collections.Generic.List<byte> ();
			int depth = 0, i = pStart + 1;
			for (; i < pText.Length; i++) {
				char c = pText [i];
				if (c == '\\' && i + 1 < pText.Length) {
					char n = pText [++i];
					if (n >= '0' && n <= '7') {
						int v = 0, k = 0;
						for (; k < 3 && i < pText.Length && pText [i] >= '0' && pText [i] <= '7'; k++, i++)
							v = v * 8 + pText [i] - '0';
						i--;
						bytes.Add ((byte) v);
					} else if (n == '\r' || n == '\n') {
						if (n == '\r' && i + 1 < pText.Length && pText [i + 1] == '\n')
							i++;
					} else
						bytes.Add ((byte) (n == 'n' ? '\n' : n == 'r' ? '\r' : n == 't' ? '\t' : n == 'b' ? '\b' : n == 'f' ? '\f' : n));
					continue;
				}
				if (c == '(')
					depth++;
				else if (c == ')' && depth-- == 0)
					break;
				bytes.Add ((byte) c);
			}
			pEnd = i;
			return bytes.ToArray ();
		}

		/// <summary>The /Encrypt dictionary to write.</summary>
		public string Dictionary => "<< /Filter /Standard " + (R == 2 ? "/V 1 /R 2" : R == 3 ? "/V 2 /R 3 /Length " + Length * 8
			: (R == 6 ? "/V 5 /R 6 /Length 256" : "/V 4 /R 4 /Length 128") + " /CF << /StdCF << /CFM /" + (R == 6 ? "AESV3" : Aes ? "AESV2" : "V2") + " /Length "
				+ Length + " >> >> /StmF /StdCF /StrF /StdCF") + " /O <" + Convert.ToHexString (O) + "> /U <" + Convert.ToHexString (U) + "> /P " + P
			+ (R == 6 ? " /OE <" + Convert.ToHexString (OE) + "> /UE <" + Convert.ToHexString (UE) + "> /Perms <" + Convert.ToHexString (Perms) + ">" : "") + " >>";

		/// <summary>What the permissions (/P) allow someone who opens the file with the open password.</summary>
		public DocSecurityFlags Flags => new DocSecurityFlags {
			CanPrint = (P & 4) != 0, CanEdit = (P & 8) != 0, CanCopy = (P & 16) != 0, CanComment = (P & 32) != 0,
			CanFillFormFields = (P & 256) != 0, CanExtract = (P & 512) != 0, CanAssembleDocument = (P & 1024) != 0 };

		static int ToP (DocSecurityFlags f)
		{
			f ??= new DocSecurityFlags ();
			int p = unchecked ((int) 0xFFFFF0C0);
			return p | (f.CanPrint ? 4 | 2048 : 0) | (f.CanEdit ? 8 : 0) | (f.CanCopy ? 16 : 0) | (f.CanComment ? 32 : 0)
				| (f.CanFillFormFields ? 256 : 0) | (f.CanExtract ? 512 : 0) | (f.CanAssembleDocument ? 1024 : 0);
		}

		static byte[] Padded (string pPassword) => Encoding.Latin1.GetBytes (pPassword ?? "").Concat (s_oPad).Take (32).ToArray ();

		/// <summary>A password as revision 6 takes it: UTF-8, at most 127 bytes.</summary>
		static byte[] Utf8 (string pPassword) => Encoding.UTF8.GetBytes (pPassword ?? "").Take (127).ToArray ();

		/// <summary>Algorithm 2.B: the hash of revision 6, SHA-256 then rounds of AES-128-CBC and SHA-256/384/512.</summary>
		static byte[] Hash (byte[] pPassword, byte[] pSalt, byte[] pU)
		{
			var k = SHA256.HashData (pPassword.Concat (pSalt).Concat (pU).ToArray ());
			byte[] e = null;
			using (var aes = System.Security.Cryptography.Aes.Create ())
				for (int i = 0; i < 64 || e [e.Length - 1] > i - 32; i++) {
					aes.Key = k [..16];
					e = aes.EncryptCbc (Enumerable.Repeat (pPassword.Concat (k).Concat (pU), 64).SelectMany (b => b).ToArray (), k [16..32], PaddingMode.None);
					int mod = e.Take (16).Sum (b => b) % 3;
					k = mod == 0 ? SHA256.HashData (e) : mod == 1 ? SHA384.HashData (e) : SHA512.HashData (e);
				}
			return k [..32];
		}

		/// <summary>The file key wrapped (or unwrapped) with AES-256-CBC under the key, with no padding and a zero IV.</summary>
		static byte[] Wrap (byte[] pKey, byte[] pData, bool pEncrypt)
		{
			using (var aes = System.Security.Cryptography.Aes.Create ()) {
				aes.Key = pKey;
				return pEncrypt ? aes.EncryptCbc (pData, new byte [16], PaddingMode.None) : aes.DecryptCbc (pData, new byte [16], PaddingMode.None);
			}
		}

		/// <summary>The dictionary whose "<<" is at pStart, up to its own ">>" (strings skipped).</summary>
		static string DictionaryAt (string pText, int pStart)
		{
			int depth = 0, i = pStart;
			for (; i < pText.Length - 1; i++)
				if (pText [i] == '(')
					LiteralAt (pText, i, out i);
				else if (pText [i] == '<' && pText [i + 1] != '<')
					HexAt (pText, i, out i);
				else if (pText [i] == '<' || pText [i] == '>' && pText [i + 1] == '>') {
					depth += pText [i++] == '<' ? 1 : -1;
					if (depth == 0)
						break;
				}
			return pText.Substring (pStart, Math.Min (i + 1, pText.Length) - pStart);
		}

		static byte[] Bytes (string pDict, string pKey)
		{
			var hex = Regex.Match (pDict, "/" + pKey + @"\s*<([0-9A-Fa-f\s]*)>");
			if (hex.Success)
				return Convert.FromHexString (Regex.Replace (hex.Groups [1].Value, @"\s", ""));
			var lit = Regex.Match (pDict, "/" + pKey + @"\s*\(");
			return lit.Success ? LiteralAt (pDict, lit.Index + lit.Length - 1, out _) : new byte [0];
		}

		/// <summary>Algorithm 2: the file key from the padded open password.</summary>
		byte[] ComputeKey (byte[] pPadded)
		{
			var input = pPadded.Concat (O).Concat (BitConverter.GetBytes (P)).Concat (ID).ToArray ();
			var hash = MD5.HashData (input);
			for (int i = 0; R >= 3 && i < 50; i++)
				hash = MD5.HashData (hash.AsSpan (0, Length));
			return hash.Take (Length).ToArray ();
		}

		byte[] OwnerKey (string pOwnerPassword)
		{
			var hash = MD5.HashData (Padded (pOwnerPassword));
			for (int i = 0; R >= 3 && i < 50; i++)
				hash = MD5.HashData (hash);
			return hash.Take (Length).ToArray ();
		}

		/// <summary>Algorithm 3: /O, the padded open password encrypted with the permissions password's key.</summary>
		byte[] ComputeO (string pOwnerPassword, string pUserPassword)
		{
			byte[] key = OwnerKey (pOwnerPassword), o = Padded (pUserPassword);
			for (int i = 0; i < (R == 2 ? 1 : 20); i++)
				o = Rc4 (key.Select (b => (byte) (b ^ i)).ToArray (), o);
			return o;
		}

		/// <summary>Algorithms 4 and 5: /U from the file key.</summary>
		byte[] ComputeU (byte[] pKey)
		{
			if (R == 2)
				return Rc4 (pKey, s_oPad);
			var u = MD5.HashData (s_oPad.Concat (ID).ToArray ());
			for (int i = 0; i < 20; i++)
				u = Rc4 (pKey.Select (b => (byte) (b ^ i)).ToArray (), u);
			return u.Concat (new byte [16]).ToArray ();
		}

		static byte[] Rc4 (byte[] pKey, byte[] pData)
		{
			var s = Enumerable.Range (0, 256).Select (i => (byte) i).ToArray ();
			for (int i = 0, j = 0; i < 256; i++) {
				j = (j + s [i] + pKey [i % pKey.Length]) & 255;
				(s [i], s [j]) = (s [j], s [i]);
			}
			var result = new byte [pData.Length];
			for (int k = 0, i = 0, j = 0; k < pData.Length; k++) {
				i = (i + 1) & 255;
				j = (j + s [i]) & 255;
				(s [i], s [j]) = (s [j], s [i]);
				result [k] = (byte) (pData [k] ^ s [(s [i] + s [j]) & 255]);
			}
			return result;
		}
	}
}
