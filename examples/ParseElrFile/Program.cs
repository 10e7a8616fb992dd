/*
 * Each path is read whole with File.ReadAllText and parsed one at a time, in command-line order.
 * For each file the header, errors and warnings are printed first. Then come its messages in the
 * order fileMessages holds them, each with its patient, first address, lead tests and reject
 * reason.
 */
using DALRIVIK.Lead.HHLPSS.Service.Logic.BusinessObjects.ELRProcessing;
using Microsoft.Extensions.Logging.Abstractions;

// Reads each HL7 file named on the command line and prints what the library makes of it.
foreach (string path in args)
{
    // NullLogger.Instance drops anything the parser logs, so the errors and warnings printed below
    // are all this tool shows of problems.
    var file = new HL7File(path, File.ReadAllText(path), NullLogger.Instance);
    Console.WriteLine($"File {file.FileName}");
    Console.WriteLine($"  Sending {file.SendingApplication} / {file.SendingFacility}, receiving {file.ReceivingApplication} / {file.ReceivingFacilty}");
    Console.WriteLine($"  Control id '{file.FileNameControlID}', created {file.CreationTime:yyyy-MM-dd HH:mm:ss}, {file.NumberOfMessages} message(s)");
    Console.WriteLine($"  Errors: {file.ProcessingErrorString}");
    Console.WriteLine($"  Warnings: {string.Join("|", file.ProcessingWarnings)}");
    foreach (HL7Message message in file.fileMessages)
    {
        Console.WriteLine($"  Message version {message.MessageVersionRaw}, errors: {message.ProcessingErrorString}");
        var patient = message.MessagePatient;
        // A message without a patient prints only its version and errors line, and the rest of the
        // loop is skipped.
        if (patient == null) continue;
        // Only the first address is printed. With none, address is null and each ?. read prints as
        // empty text.
        var address = patient.myAddresses.FirstOrDefault();
        Console.WriteLine($"    Patient {patient.myLastname}, {patient.myFirstname}, born {patient.myBdate:yyyy-MM-dd}, sex {patient.myGender}");
        Console.WriteLine($"    Address {address?.myAddressText}, {address?.myCityName}, {address?.myState} {address?.myZipcode}");
        foreach (var test in patient.myBloodLeadTests)
        {
            // The comparator is written directly before the result, so "<" and "3.3" print as
            // "<3.3". An unset TieredDate, DateTime.MinValue, prints as 0001-01-01.
            Console.WriteLine($"    Test drawn {test.TieredDate:yyyy-MM-dd}: {test.ResultComparator}{test.TestResultString} {test.TestUnits}, specimen {test.TestMethod}, lab {test.AnalyzingLabName} ({test.AnalyzingLabID})");
        }
        // A null ParsedPatient prints empty quotes, the same as an empty reason, which means the
        // record may be stored.
        Console.WriteLine($"    Reject reason: '{message.ParsedPatient?.PatientRejectReason}'");
    }
}
