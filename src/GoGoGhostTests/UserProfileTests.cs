/*
 * Unit tests for UserProfile. Before each test a profile is built from a fixed server-style JSON
 * document. Each test then feeds it further JSON fragments for energy, missions, items, creatures
 * and mounts, and checks the resulting properties. Every test reads the shared profile through
 * GetUser, so the setup must have run first.
 */
using NUnit.Framework;
using LitJson;


namespace GoGoGhostTests
{
	[TestFixture]
	public class UserProfileTests
	{
        private UserProfile _user;
        /// <summary>
        /// Fixture for InitUser. The values TestProfileLoaded expects come from here: coin 5302,
        /// stats.high_score 11037, stats.mission.id 12, map_seen true, ixdalor.id 197529 and
        /// current_energy_units 4.
        /// </summary>
        private string profileData = @"{""__v"":0,""_id"":""53683090c695a48676000509"",""last_login"":1402448998879,""updated_at"":1402448998879,""created_at"":1399337104534,""enabled"":true,""friend_ids"":[],""stats"":{""total_distance"":34511.250344000007,""high_score"":11037,""max_energy_units"":5,""num_of_played"":79,""mission"":{""stars"":3,""id"":12}},""map_seen"":true,""coin"":5302,""locale"":""en"",""device"":{""platform"":""android""},""facebook"":{""friend_ids"":[],""birthday"":"""",""gender"":"""",""token"":"""",""name"":"""",""id"":""""},""ixdalor"":{""thumbnail"":""http://assets-sandbox.ixdalor.com/system/badges/icons/000/000/001/small/1.png?1326307162"",""nickname"":""testplayer01"",""id"":197529},""energy_recovery_at"":1402450833195,""current_energy_units"":4,""total_energy"":4,""id"":""53683090c695a48676000509""}";
        /// <summary>
        /// Energy update with current_energy_units 5, used to check that SetEnergySource replaces
        /// the value loaded from the profile.
        /// </summary>
        private string energyData = @"{""current_energy_units"":5,""energy_recovery_at"":1402616086262,""total_energy"":5}";
        /// <summary>
        /// Twelve mission entries. Id 5 is absent and several entries carry zero stars, which lets
        /// the tests tell a missing mission from an unstarred one.
        /// </summary>
        private string missionData = @"{""userMissions"":[{""mission_id"":""1"",""stars"":3},{""mission_id"":""2"",""stars"":3},{""mission_id"":""3"",""stars"":2},{""mission_id"":""4"",""stars"":0},{""mission_id"":""6"",""stars"":3},{""mission_id"":""7"",""stars"":1},{""mission_id"":""8"",""stars"":0},{""mission_id"":""10"",""stars"":0},{""mission_id"":""11"",""stars"":2},{""mission_id"":""12"",""stars"":1},{""mission_id"":""13"",""stars"":0},{""mission_id"":""21"",""stars"":0}]}";
        /// <summary>
        /// This string and the next two are bare name/value pairs, not complete JSON objects, so
        /// the tests wrap them in braces before parsing.
        /// </summary>
        private string mountData = @"""userMounts"":[]";
        private string itemsData= @"""userItems"":[{""item_id"":""4000102"",""quantity"":1},{""item_id"":""4000201"",""quantity"":0},{""item_id"":""9000201"",""quantity"":2},{""item_id"":""9000202"",""quantity"":1},{""item_id"":""9000203"",""quantity"":1},{""item_id"":""9000204"",""quantity"":1},{""item_id"":""9000205"",""quantity"":1}]";
        private string creatureData = @"""userCreatures"":[{""creature_id"":""2000201"",""selected"":false,""ap"":7},{""creature_id"":""2001001"",""selected"":false,""ap"":20},{""creature_id"":""2001701"",""selected"":false,""ap"":2},{""creature_id"":""2002901"",""selected"":false,""ap"":20},{""creature_id"":""2003001"",""selected"":true,""ap"":18},{""creature_id"":""2003101"",""selected"":false,""ap"":20},{""creature_id"":""2003301"",""selected"":false,""ap"":20},{""creature_id"":""2003601"",""selected"":false,""ap"":20},{""creature_id"":""2003702"",""selected"":false,""ap"":20},{""creature_id"":""2003901"",""selected"":false,""ap"":20},{""creature_id"":""2004001"",""selected"":false,""ap"":20}]";

        public UserProfileTests() { }

        [SetUp]
        public void InitUser() {
            UserProfile user = new UserProfile();
            var data = new JsonObject(profileData);
            user.SetProfileData(data);
            _user = user;
        }

        private UserProfile GetUser() {
            return _user;
        }
        
        [Test]
        public void TestProfileLoaded()
        {
            var up = GetUser();
            Assert.That(up.CurrencyCount, Is.EqualTo(5302));
            Assert.That(up.HighScore, Is.EqualTo(11037));
            Assert.That(up.ReachedMissionId, Is.EqualTo(12));
            Assert.That(up.HasSeenMap, Is.True);
            Assert.That(up.IxdalorId, Is.EqualTo(197529));
            Assert.That(up.Energy, Is.EqualTo(4));

            // Replacing the energy source is expected to override the 4 read from the profile with
            // 5.
            up.SetEnergySource(new JsonObject(energyData));
            Assert.That(up.Energy, Is.EqualTo(5));
        }

        [Test]
        public void TestMissionHistoryLoaded()
        {
            var up = GetUser();
            
            JsonObject data = new JsonObject(missionData);
            up.SetMissionJSON(data.GetObjectList("userMissions"));
            // Every entry is kept: ids 1–4, 6–8, 10–13 and 21 give 12.
            Assert.That(up.MissionHistory.Count, Is.EqualTo(12));
            Assert.That(up.MissionHistory.ContainsKey("21"), Is.True);
            Assert.That(up.MissionHistory.ContainsKey("5"), Is.False);
        }

        [Test]
        public void TestMissionStarsLoaded() {
            var up = GetUser();
            JsonObject data = new JsonObject(missionData);
            up.SetMissionJSON(data.GetObjectList("userMissions"));
            Assert.That(up.GetStars("1"), Is.EqualTo(3));
            Assert.That(up.GetStars("3"), Is.EqualTo(2));
            Assert.That(up.GetStars("12"), Is.EqualTo(1));
            Assert.That(up.GetStars("21"), Is.EqualTo(0));
            // A mission with no entry reports zero stars, the same as mission 21, which is stored
            // with zero.
            Assert.That(up.GetStars("5"), Is.EqualTo(0));
            // Mission 12 is the last one with a star (as the profile's stats say), so 13 is next.
            var fromMissions = new UserProfile();
            fromMissions.SetMissionJSON(data.GetObjectList("userMissions"));
            Assert.That(fromMissions.ReachedMissionId, Is.EqualTo(12));

            // Saving stars for mission 13 is expected both to record them and to move
            // ReachedMissionId from 12 to 13.
            up.SaveMissionHistory("13", 2, 900);
            Assert.That(up.GetStars("13"), Is.EqualTo(2));
            Assert.That(up.ReachedMissionId, Is.EqualTo(13));
        }

        [Test]
        public void TestItemsPetsMountsLoaded() {
            var up = GetUser();
            // Each fragment is wrapped in braces so it parses as an object holding the named list.
            up.SetItemJSON(new JsonObject("{" + itemsData + "}").GetObjectList("userItems"));
            up.SetPetJSON(new JsonObject("{" + creatureData + "}").GetObjectList("userCreatures"));
            up.SetMountJSON(new JsonObject("{" + mountData + "}").GetObjectList("userMounts"));
            Assert.That(up.Items["9000201"], Is.EqualTo(2));
            // An entry with quantity 0 is still expected to be present in Items, not dropped.
            Assert.That(up.Items["4000201"], Is.EqualTo(0));
            Assert.That(up.Pets.Length, Is.EqualTo(11));
            Assert.That(up.GetPetAbilityPointsByID("2000201"), Is.EqualTo(7));
            // Only creature 2003001 has selected set to true, so it alone is expected here.
            Assert.That(up.SelectedPets, Is.EqualTo(new string[] { "2003001" }));
            Assert.That(up.Mounts.Length, Is.EqualTo(0));
            // With an empty mount list no mount is selected, and SelectedMount is expected to be
            // an empty string rather than null.
            Assert.That(up.SelectedMount, Is.EqualTo(string.Empty));
        }
	}
}
