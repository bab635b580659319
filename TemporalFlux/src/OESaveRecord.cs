/*
 * Save record whose save delegate stores the record through SimpleSave and then writes its notes
 * to a side file in the ROM's .proj folder. The notes file holds a signature, a SHA-1 of the
 * record data and each comment with its address, so the notes can be matched to the data they were
 * written for.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Collections.Generic;
using FluxShared;
using GGRLib;
using PSVRender;

namespace Temporal_Flux
{
	class OESaveRecord : SaveRecord
	{
		protected MDIForm MForm;

		public List<string> CommentsList;
		public List<ushort> CommentAddrList;

		public OESaveRecord(MDIForm CallingForm)
		{
			MForm = CallingForm;
			// Routing RecSave to OESave makes every save through the base record also write the
			// notes.
			RecSave = new SaveDel(OESave);
		}

		/// <summary>
		/// Reads the record, then the comments of its notes file when the hash stored there
		/// matches the data read; the comment lists are left empty otherwise.
		/// </summary>
		public override bool Get()
		{
			bool ret = base.Get();
			CommentsList = new List<string>();
			CommentAddrList = new List<ushort>();
			// the same name SaveComments writes
			string fileName = MForm.OpenROM.FileName + ".proj\\" + (this.GetType() == typeof(LESaveRecord) ? "Loc" : "OW") + SNES.HexStr(nID, 3) + ".Notes";
			if (File.Exists(fileName))
			{
				try
				{
					using (BinaryReader BReaderLoad = new BinaryReader(File.OpenRead(fileName), Encoding.Unicode))
					{
						// signature, encode mode and offset (read past), then the checksum
						bool bNotes = BReaderLoad.ReadString() == "FLUXNOTES";
						BReaderLoad.ReadUInt16();
						BReaderLoad.ReadUInt16();
						byte[] checksum = BReaderLoad.ReadBytes(BReaderLoad.ReadInt32());
						// notes written for other data are not read
						if (bNotes && BitConverter.ToString(checksum) == BitConverter.ToString(new SHA1Managed().ComputeHash(nData)))
						{
							for (int i = BReaderLoad.ReadInt32(); i > 0; i--)
							{
								CommentAddrList.Add(BReaderLoad.ReadUInt16());
								CommentsList.Add(BReaderLoad.ReadString());
							}
						}
					}
				}
				catch
				{
					// a damaged notes file gives no comments
					CommentAddrList.Clear();
					CommentsList.Clear();
				}
			}
			return ret;
		}

		public bool OESave()
		{
			// The result is SimpleSave's alone; a failed notes write only posts a status message.
			bool ret = SimpleSave();
			SaveComments();
			return ret;
		}

		protected void SaveComments()
		{
			FileStream FStreamSave = null;
			BinaryWriter BWriterSave = null;
			SHA1 hash = new SHA1Managed();

			// With no comment addresses nothing is written and any existing notes file stays in
			// place.
			if (CommentAddrList != null && CommentAddrList.Count > 0)
			{
				try
				{
					// check for existance of FLUX project dir
					if (Directory.Exists(GlobalState.MForm.OpenROM.FileName + ".proj\\") == false)
					{
						Directory.CreateDirectory(GlobalState.MForm.OpenROM.FileName + ".proj\\");
					}

					// first segement for database location
					string fileName = GlobalState.MForm.OpenROM.FileName + ".proj\\";

					// next specification for level vs overworld
					if (this.GetType() == typeof(LESaveRecord))
					{
						// The name is ROM path + .proj\ + Loc or OW + the ID from HexStr with
						// width 3 + .Notes, and FileMode.Create replaces an older file.
						fileName += "Loc";
					}
					else
					{
						fileName += "OW";
					}

					// finally the index
					fileName += SNES.HexStr(nID, 3);

					// store the notes
					fileName += ".Notes";

					FStreamSave = System.IO.File.Open(fileName,
							FileMode.Create, FileAccess.Write, FileShare.Read);
				}
				catch
				{
					GlobalShared.PostStatus("Error while trying to write to file.  Is file open in another program?");
					return;
				}

				// conver to binary
				BWriterSave = new BinaryWriter(FStreamSave, Encoding.Unicode);

				//
				// begin saving
				//

				// flux notes signature
				BWriterSave.Write("FLUXNOTES");

				// encode mode (0x00 for now)
				BWriterSave.Write((ushort)0);

				// offset to first comment
				BWriterSave.Write((ushort)512);

				// sha-1 checksum of pure data
				byte[] checksum = hash.ComputeHash(nData);

				// save length, data
				BWriterSave.Write(checksum.Length);
				// Strings go out as UTF-16 with a length prefix; the hash length is an int (20 for
				// SHA-1), and the comment pairs that follow read CommentsList by the same index as
				// CommentAddrList, so it needs at least as many entries.
				BWriterSave.Write(checksum, 0, checksum.Length);

				// write index length
				BWriterSave.Write(CommentAddrList.Count);

				// write each index, comment
				for (ushort i = 0; i < CommentAddrList.Count; i++)
				{
					// addres of comment
					BWriterSave.Write(CommentAddrList[i]);

					// comment string
					BWriterSave.Write(CommentsList[i]);
				}

				// flush changes
				BWriterSave.Flush();
				FStreamSave.Flush();
				// Closing the writer also closes the stream.
				BWriterSave.Close();
				FStreamSave.Close();
			}
		}
	}
}
