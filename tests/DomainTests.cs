/*
 * Checks the domain services against their shared singletons. StammdatenService loads contacts
 * from TORDEREL export files, written by torderel.py, into ContactRepository. CallService turns
 * call events into Call objects kept in CallRepository. Each test class resets ContactRepository
 * and the static country code in its constructor. CallRepository is never reset, so the tests use
 * fresh GUIDs as call IDs to keep their calls apart.
 */
using System;
using System.IO;
using System.Linq;
using CylaRio.Domain;
using CylaRio.Service;
using Xunit;

namespace CylaRio.Tests
{
    public class StammdatenTests
    {
        public StammdatenTests()
        {
            ContactRepository.Instance.Clear();
            // PhoneNumber takes the country code from a static field, so it is set again before
            // every test.
            PhoneNumber.countryCode = "+49";
        }

        [Fact]
        public void Initialize_ReadsBothTorderelExports()
        {
            string appdata = StandIn.NewAppData();
            // The script only writes the exports, into the new app-data folder. Each adressat is
            // id;name;comma-separated numbers, and each institution is id;name;number.
            StandIn.Run("torderel.py", "--export-only --appdata " + appdata
                + " --adressat '17;Anna Schmidt;030111222,0170333444' --adressat '18;Bernd Meier;040555666'"
                + " --institution 'I-9;Praxis Nord;030777888' --institution '12;Klinik Süd;089123456'");
            StammdatenService service = new StammdatenService();

            // Persons are loaded first and institutions second; the indexes below rely on the
            // repository keeping that order.
            service.Initialize(CallDataSource.TorderelSddServer);
            service.Initialize(CallDataSource.TorderelWebservice);

            var contacts = ContactRepository.Instance.GetAllContacts();
            Assert.Equal(4, contacts.Count);
            Contact anna = contacts[0];
            Assert.Equal(17, anna.Id);
            Assert.Equal("Anna Schmidt", anna.Name);
            Assert.Equal(CallDataSource.TorderelSddServer, anna.Source);
            // The comma-separated numbers become one PhoneNumber each, in the given order.
            Assert.Equal(new[] { "030111222", "0170333444" }, anna.PhoneNumbers.Select(n => n.Number));
            Contact praxis = contacts[2];
            Assert.Equal(CallDataSource.TorderelWebservice, praxis.Source);
            // An institution keeps its text ID in institutionId.
            Assert.Equal("I-9", praxis.institutionId);
            Assert.Equal("Klinik Süd", contacts[3].Name);

            ContactRepository.Instance.Clear();
            Assert.Empty(ContactRepository.Instance.GetAllContacts());
        }

        [Fact]
        public void Initialize_WithoutExport_ThrowsFileNotFound()
        {
            StandIn.NewAppData();
            // A fresh app-data folder holds no export, so Initialize fails with
            // FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => new StammdatenService().Initialize(CallDataSource.TorderelSddServer));
        }
    }

    public class CallServiceTests
    {
        private static readonly DateTime T0 = new DateTime(2026, 12, 1, 9, 0, 0);
        private readonly Contact anna = new Contact { Id = 17, Name = "Anna Schmidt", Source = CallDataSource.TorderelSddServer };

        public CallServiceTests()
        {
            PhoneNumber.countryCode = "+49";
            ContactRepository.Instance.Clear();
            // The number is given with a space and a national prefix; the outgoing test shows it
            // still matches the international caller number.
            anna.PhoneNumbers.Add(new PhoneNumber("030 111222"));
            ContactRepository.Instance.Add(anna);
            ContactRepository.Instance.Add(new Contact { Id = 18, Name = "Bernd Meier" });
        }

        private static CallEvent Event(string id, CallEventState state, DateTime time)
        {
            // States are sent in upper case here and in mixed case in ConnectorTests, so
            // CallService must accept both.
            return new CallEvent(id, state.ToString().ToUpper(), time, "+4930111222", "", "+49301234567", "");
        }

        [Fact]
        public void IncomingCall_IsInboundOnCaller_AndConnectedSetsSuccess()
        {
            string id = Guid.NewGuid().ToString();
            CallService service = new CallService(false, false);

            Call call = service.UpdateOrInsert(Event(id, CallEventState.Dialing, T0));
            Assert.Equal(CallDirection.Inbound, call.Direction);
            // For Dialing the call is inbound, and its number is the called number.
            Assert.Equal("+49301234567", call.Number.Number);
            Assert.Equal(T0, call.Start);
            // No contact carries the called number.
            Assert.Empty(call.PossibleContacts);
            Assert.False(call.Success);

            // A second event with the same ID updates the stored call instead of creating a new
            // one.
            Assert.Same(call, service.UpdateOrInsert(Event(id, CallEventState.Connected, T0.AddSeconds(5))));
            Assert.True(call.Success);
        }

        [Fact]
        public void OutgoingCall_IsOutboundOnCalledNumber_WithItsContacts()
        {
            Call call = new CallService(false, false).UpdateOrInsert(Event(Guid.NewGuid().ToString(), CallEventState.Ringing, T0));

            Assert.Equal(CallDirection.Outbound, call.Direction);
            Assert.Equal("+4930111222", call.Number.Number);
            // For Ringing the call is outbound on the caller number, which matches only the first
            // contact; the second contact has no numbers.
            Assert.Same(anna, Assert.Single(call.PossibleContacts));
        }

        [Fact]
        public void Transferred_RestartsStartOnlyWhenAskedTo()
        {
            string keep = Guid.NewGuid().ToString(), reset = Guid.NewGuid().ToString();
            CallService keeping = new CallService(false, false), resetting = new CallService(true, false);
            keeping.UpdateOrInsert(Event(keep, CallEventState.Dialing, T0));
            resetting.UpdateOrInsert(Event(reset, CallEventState.Dialing, T0));

            Assert.Equal(T0, keeping.UpdateOrInsert(Event(keep, CallEventState.Transferred, T0.AddMinutes(1))).Start);
            // The first constructor argument decides whether Transferred moves Start to the event
            // time: false keeps T0, true gives T0 plus one minute.
            Assert.Equal(T0.AddMinutes(1), resetting.UpdateOrInsert(Event(reset, CallEventState.Transferred, T0.AddMinutes(1))).Start);
        }

        [Fact]
        public void UnknownCall_InOtherState_Throws()
        {
            string id = Guid.NewGuid().ToString();
            // Only an opening state may create a call; Connected for an unknown ID throws and
            // stores nothing.
            Assert.Throws<InvalidOperationException>(() => new CallService(false, false).UpdateOrInsert(Event(id, CallEventState.Connected, T0)));
            Assert.Null(CallRepository.Instance.Get(id));
        }

        [Fact]
        public void UpdateCallId_MovesTheCall()
        {
            string oldId = Guid.NewGuid().ToString(), newId = Guid.NewGuid().ToString();
            Call call = new CallService(false, false).UpdateOrInsert(Event(oldId, CallEventState.Dialing, T0));

            // UpdateCallId re-keys the same Call object and changes its Id as well.
            CallRepository.Instance.UpdateCallId(oldId, newId);

            Assert.Null(CallRepository.Instance.Get(oldId));
            Assert.Same(call, CallRepository.Instance.Get(newId));
            Assert.Equal(newId, call.Id);
        }

        [Fact]
        public void PhoneNumber_NationalFormAndInternalExtensions()
        {
            // With country code +49, that international prefix becomes a leading 0; other country
            // codes are kept as given.
            Assert.Equal("0301234567", new PhoneNumber("+49301234567").ToString());
            Assert.Equal("+43123456", new PhoneNumber("+43123456").ToString());
            // A number of this length counts as internal, and one digit more does not.
            Assert.True(new Call("a", new PhoneNumber("+491234")).IsInternal);
            Assert.False(new Call("b", new PhoneNumber("+4912345")).IsInternal);
        }
    }
}
