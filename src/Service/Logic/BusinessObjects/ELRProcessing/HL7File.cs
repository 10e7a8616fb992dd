using System;
using System.Collections.Generic;
using System.Globalization;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities;
using Microsoft.Extensions.Logging;

namespace DALRIVIK.Lead.HHLPSS.Service.Logic.BusinessObjects.ELRProcessing
{
	/// <summary>
	/// HL7 file with optional FHS/BHS wrappers; the whole file is parsed in the constructor.
	/// </summary>
	public class HL7File : ELRFileBase
	{
		public int? FileIdentifier { get; set; }

		public int NumberOfMessages { get; set; }

		public int NumberOfTests { get; set; }

		public string SendingApplication { get; set; }

		public string SendingFacility { get; set; }

		public string ReceivingFacilty { get; set; }

		public string ReceivingApplication { get; set; }

		/// <summary>
		/// The creation time as a string. Depricated
		/// </summary>
		public string CreationTimeString { get; set; }

		/// <summary>
		/// File creation time date and time from the FHS segment
		/// </summary>
		public DateTime CreationTime { get; set; } = new DateTime(1800, 1, 1);

		public DateTime ProcessTime { get; set; }

		/// <summary>
		/// File name control ID
		/// </summary>
		public string FileNameControlID { get; set; }

		/// <summary>
		/// The sending facility ID
		/// </summary>
		public string SendingFacilityIdentifier { get; set; }

		/// <summary>
		/// Flag for when we are done with intial reading of the files
		/// </summary>
		public bool ProcessingComplete { get; private set; }

		/// <summary>
		/// None until a BHS is seen, Started after it and Finished after the first BTS; later BTS
		/// lines are ignored.
		/// </summary>
		public BatchStatus HasBatches { get; private set; }

		internal HL7Segment HeaderSegment { get; private set; }

		internal HL7HeaderSegment Header { get; private set; }

		internal HL7Segment TerminatorSegment { get; private set; }

		internal HL7TerminatorSegment Terminator { get; private set; }

		internal ILogger Logger { get; }

		internal List<HL7Batch> HL7BatchList { get; } = new();

		internal List<HL7Segment> batchSegments { get; } = new();

		public List<HL7Message> fileMessages { get; } = new();

		public enum BatchStatus
		{
			None,
			Started,
			Finished
		}

		public HL7File(string pathName, string content, ILogger logger) : base(pathName, content)
		{
			Logger = logger;
			// Logger is assigned before parsing because SetFileDetails logs failures through it.
			GetSegmentsMessages();
		}

		/// <summary>
		/// Method reads a file split into lines and sets values with the file single batch object.
		/// After this method run the whole file is read.
		/// </summary>
		private void GetSegmentsMessages()
		{
			var hl7Message = "";
			var msgCount = 0;
			// Only one batch object is current; a new BHS replaces it.
			var hbatch = new HL7Batch();

			// Local function to add a batch to the overall list 
			void ProcessBatch(int indx)
			{
				// The message being built is closed here because BTS ends it without another MSH.
				hbatch._hMessages.Add(hl7Message);

				// The no-op delegate discards anything HL7Message reports.
				var mh = new HL7Message(hl7Message, l => { });
				fileMessages.Add(mh);
				hl7Message = "";

				batchSegments.Add(new HL7Segment(FileLines[indx], '|'));
				hbatch.TerminatorSegment = new HL7Segment(FileLines[indx], '|');
				hbatch.Terminator = new HL7TerminatorSegment(FileLines[indx], '|');

				// Batch details come from the BHS header, which is null when no BHS came first and
				// then gives a missing-BTH error.
				hbatch.SetBatchDetails(hbatch.Header);
				HL7BatchList.Add(hbatch);

				// Add overall errors and warnings that might have been added by the batch when we check it
				AddErrors(hbatch.Errors);
				AddWarnings(hbatch.Warnings);
			}

			var strHeaderSegName = "";

			for (var i = 0; i < FileLines.Count; i++)
			{
				try
				{
					try
					{
						// Segment names are the first three characters; lines shorter than three
						// fall to the default case.
						strHeaderSegName = FileLines[i].Substring(0, 3);
					} catch (Exception)
					{
						// End up here from empty string, where the substring 0,3 causes an error
						strHeaderSegName = "";
					}

					switch (strHeaderSegName)
					{
						// MSH: We start a new message
					case "MSH":
						// A message is stored only when the next MSH starts, so the last message
						// is stored by BTS, by FTS or by the last line of the file. Once stored it is
						// cleared, so it is not stored again.
						if (msgCount > 0 && !string.IsNullOrWhiteSpace(hl7Message))
						{
							var mh = new HL7Message(hl7Message, l => { });
							fileMessages.Add(mh);
							hbatch._hMessages.Add(hl7Message);
						}

						hl7Message = "";
						msgCount++;

						// Start aggregating the message lines
						hl7Message += FileLines[i] + Environment.NewLine;

						break;
					
						// BTS: The batch is complete, store relevant details and info
					case "BTS":
						if (HasBatches == BatchStatus.Finished)
						{
							AddWarning("Reached a BTS after already processed end of batch. Going to ignore");
							// Inside the switch, continue moves to the next line, skipping the
							// break.
							continue;
						}

						if (HasBatches == BatchStatus.None) AddWarning("Processing a batch termination segment (BTS), but we never processed the batch header segment (BTH). Some values may be missing");

						// If we hit the end of the batch, set the overall batch details since the MSH is gone, and process the whole batch
						ProcessBatch(i);
						HasBatches = BatchStatus.Finished;

						break;
					// FHS: Keep the file header segment
					case "FHS":
						// Global file header segment and details
						HeaderSegment = new HL7Segment(FileLines[i], '|');
						Header = new HL7HeaderSegment(FileLines[i], '|');

						break;
					// FTS: End of the file, store overall details and info in batch lists 
					case "FTS":
						// Batch was started but never finished---should be finished at this point by this BTS
						if (HasBatches == BatchStatus.Started)
						{
							AddWarning("Reached an FTS while before BTS. Going to assume a missing batch termination segment (BTS)");
							ProcessBatch(i);
						}
						// Without a batch no BTS stored the last message, so FTS stores it
						else if (HasBatches == BatchStatus.None && msgCount > 0)
						{
							fileMessages.Add(new HL7Message(hl7Message, l => { }));
							hbatch._hMessages.Add(hl7Message);
							hl7Message = "";
						}

						// Set file details from FHS
						SetFileDetails(Header);

						TerminatorSegment = new HL7Segment(FileLines[i], '|');
						Terminator = new HL7TerminatorSegment(FileLines[i], '|');

						break;
					// BHS: Start a new batch with its header segment
					case "BHS":
						HasBatches = BatchStatus.Started;
						// Batch segment specific details and header
						batchSegments.Add(new HL7Segment(FileLines[i], '|'));
						hbatch = new HL7Batch();
						hbatch.HeaderSegment = new HL7Segment(FileLines[i], '|');
						hbatch.Header = new HL7HeaderSegment(FileLines[i], '|');
						break;
					// Any other line belongs to the current message
					default:
						// Make sure we are actually at the start of the file, because this shouldn't happen!
						if (i == 0)
						{
							AddError("Error unexpected line 1 string value: " + FileLines[i]);
							ProcessingComplete = false;
							return;
						}

						hl7Message += FileLines[i] + Environment.NewLine;
						// On the last line the open message is stored, since no later MSH, BTS
						// or FTS will do so.
						if (i == FileLines.Count - 1 && !string.IsNullOrWhiteSpace(hl7Message))
						{
							var mh = new HL7Message(hl7Message, l => { });
							fileMessages.Add(mh);
						}

						break;
					}
				}
				catch (Exception ex)
				{
					AddError(ex.Message);
					// The first error stops reading, but the summary below still runs.
					break;
				}
			}

			// Ensure we are on the same file and batch parameters if we have more than one msh batch in our list
			if (HasBatches != BatchStatus.None && fileMessages.Count > 0)
			{
				var msh = fileMessages[0].GetSegment("MSH");

				// Set once again the file details for the batch
				SetFileDetails(msh);
			}

			NumberOfMessages = msgCount;
			// Each MSH counts as one test as well as one message.
			NumberOfTests = msgCount;
			ProcessingComplete = true;
		}

		/// <summary>
		/// Set the file details from the file header segment
		/// </summary>
		private void SetFileDetails(HL7HeaderSegment Header)
		{
			if(Header != null)
			{
				ProcessTime = DateTime.Now;

				try
				{
					// GetFieldString returns empty, not null, for a missing field, so this branch
					// always runs and an empty value fails to parse and falls back to now.
					if (Header.FileCreationTimeString != null)
					{
						if (Header.FileCreationTimeString.Length > 14)
						{
							// Only the longer branch turns '-' into '0', so an offset such as
							// "-0500" past 14 characters is cut off first.
							CreationTimeString = Header.FileCreationTimeString.Substring(0, 14).Replace("-", "0");
						}
						else if (Header.FileCreationTimeString.Length < 14)
						{
							CreationTimeString = Header.FileCreationTimeString.PadRight(14, '0');
						}
						else
						{
							CreationTimeString = Header.FileCreationTimeString;
						}

						try
						{
							CreationTime = DateTime.ParseExact(CreationTimeString, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
						}
						catch (FormatException ex)
						{
							// If we fail for whatever reason, make the time be now I guess?
							AddWarning("Failed to properly parse the creation time string: " + ex.Message);
							CreationTime = DateTime.Now;
						}
					}
					else
					{
						// If we fail for whatever reason, make the time be now I guess?
						CreationTime = DateTime.Now;
					}
				}
				catch (Exception ex)
				{
					CreationTime = new DateTime(1900, 1, 1);
					AddWarning("Unable to set File Detail (CreationTimeString): " + ex.Message);
					Logger.LogWarning(ex,"Setting CreationTimeString from HL7HeaderSegment");
				}

				try
				{
					FileNameControlID = Header.ControlID;
					SendingFacility = Header.SendingFacility;
					SendingApplication = Header.SendingApplication;
				}
				catch (Exception ex)
				{
					AddError("Error Setting File Detail (Sending Info): " + ex.Message);
					Logger.LogError(ex, "Setting 'Sending Info' for HL7HeaderSegment");
				}

				try
				{
					ReceivingApplication = Header.ReceivingApplication;
					ReceivingFacilty = Header.ReceivingFacility;
					SendingFacilityIdentifier = Header.SendingFacilityIdentifierFile;
				}
				catch (Exception ex)
				{
					AddError("Error Setting File Detail (Receiving Info): " + ex.Message);
					Logger.LogError(ex, "Setting Receiving Info for HL7HeaderSegment");
				}

				// Add the erorrs to teh parent object
				AddErrors(Header.SegmentErrorList);
				AddWarnings(Header.SegmentWarningList);
			}
		}

		/// <summary>
		/// Set file details from an MSH segment
		/// </summary>
		/// <param name="mshSegment">The MSH segment line</param>
		private void SetFileDetails(string mshSegment)
		{
            var msh = new HL7Segment(mshSegment, '|');

            ProcessTime = DateTime.Now;

			try
			{
				// Uses the whole field text, not only component 0 as the FHS path does.
				if (msh.getField(6)?.FieldString != null)
				{
					if (msh.getField(6).FieldString.Length > 14)
					{
						CreationTimeString = msh.getField(6).FieldString.Substring(0, 14).Replace("-", "0");
					}
					else if (msh.getField(6).FieldString.Length < 14)
					{
						CreationTimeString = msh.getField(6).FieldString.PadRight(14, '0');
					}
					else
					{
						CreationTimeString = msh.getField(6).FieldString;
					}
				}
				else
				{
					// When field 6 is missing, CreationTimeString keeps its earlier value, which
					// ParseExact then reads; without one the time is now.
					CreationTime = DateTime.Now;
					CreationTimeString ??= CreationTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
				}

				CreationTime = DateTime.ParseExact(CreationTimeString, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
				CreationTime = new DateTime(1900, 1, 1);
				AddWarning("Unable to set File Detail (CreationTime MSH): " + ex.Message);
				Logger.LogWarning(ex, "Setting CreationTime for MSH");
			}

			try
			{
				FileNameControlID = string.Empty;
				// Throws when the MSH has fewer than 4 fields; the catch records an error.
				SendingFacility = msh.getField(3).GetComponentString(0);
				SendingApplication = msh.getField(2).FieldString;
			}
			catch (Exception ex)
			{
				AddError("Error Setting File Detail (sending info MSH): " + ex.Message);
				Logger.LogError(ex, "Setting Sending Info for MSH");
			}

			try
			{
				ReceivingApplication = msh.getField(4).FieldString;
				ReceivingFacilty = msh.getField(5).FieldString;
				// Component 1 of field 3, or empty when the field has no second component.
				SendingFacilityIdentifier = msh.getField(3).TryGetComponentString(1, out var temp) ? temp : string.Empty;
			}
			catch (Exception ex)
			{
				AddError("Error Setting File Detail (receiving info MSH): " + ex.Message);
				Logger.LogError(2, "Setting Receiving Info for MSH");
			}
		}
	}
}
