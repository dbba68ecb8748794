/*
 * The constructor logs in and awaits the download of the master SQLite through a fresh MasterMan,
 * so every test starts with the tables loaded. The tests check several things against the seeded
 * rows: row order, caching, lookups by id, stats derived from levels, gear totals, craft checks
 * against the player's stock, and ng-word masking.
 */
using System.Linq;
using DB.Master;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The master data: the SQLite file the server builds from master.sql, downloaded and
    /// loaded through MasterMan and MasterBase, and the values derived from its rows.
    /// </summary>
    public sealed class MasterDataTests : System.IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public MasterDataTests()
        {
            fx.Login();
            MasterMan master = new GameObject("MasterMan").AddComponent<MasterMan>();
            fx.Await(done => master.DownLoadMasterSqlite(done));
        }

        public void Dispose()
        {
            fx.Dispose();
        }

        [Fact]
        public void Tables_LoadInTableOrder_AndByIdGivesAnEmptyRowWhenMissing()
        {
            // Ids come in the table's row order, not sorted: 3 and 111 follow 1004.
            Assert.Equal(new[] { 1001, 1002, 1003, 1004, 3, 111, 122 }, m_character.GetAll().Select(a => a.id));
            // GetAll() hands back the same cached collection each time; GetAll(true) builds a new
            // one.
            Assert.Same(m_character.GetAll(), m_character.GetAll());
            Assert.NotSame(m_character.GetAll(), m_character.GetAll(true));
            Assert.Equal("ベル", m_character.Instance.ById(1002).name);
            // A missing id gives an empty row with id 0 instead of null, unlike FindIgnoreNull
            // below.
            Assert.Equal(0, m_character.Instance.ById(9999).id);
            Assert.Null(m_character.FindIgnoreNull(a => a.id == 9999));
            // PreBuild linked each character to its skills.
            Assert.Equal("ガード", m_character.Instance.ById(1004)._mNormalSkill.name);
            Assert.Equal(1, m_character.Instance.ById(1004)._mSpecialSkill.id);
            Assert.Null(m_character.Instance.ById(1001)._mSpecialSkill);
        }

        [Fact]
        public void CharacterStats_RiseLinearlyFromLv1ToLv50()
        {
            m_character alto = m_character.Instance.ById(1001);
            // Linear from 100 at Lv1 to 590 at Lv50 is 490 over 49 steps, 10 per level; Lv25 gives
            // 100 + 24 × 10 = 340.
            Assert.Equal(100, alto.GetHp(1));
            Assert.Equal(340, alto.GetHp(25));
            Assert.Equal(590, alto.GetHp(50));
            Assert.Equal(118, alto.GetAttack(50));
        }

        [Fact]
        public void GearTotals_SumItsParts_AndSpecDividesByTheFactors()
        {
            TGear gear = Player.Instance.Gears[0];
            TParts[] parts = gear.AttachPartsEx.Values.ToArray();
            // The first gear carries seven attached parts, and its _partsHp is their summed
            // HpIncludeHqBonus.
            Assert.Equal(7, parts.Length);
            Assert.Equal(parts.Sum(a => a.HpIncludeHqBonus), gear._partsHp);
            TParts p = parts[0];
            // Hp counts a tenth, and each of the other five stats a fifth; compared to 3 decimals.
            float spec = p.HpIncludeHqBonus / 10f + p.AttackIncludeHqBonus / 5f + p.DefenseIncludeHqBonus / 5f
                + p.LuckIncludeHqBonus / 5f + p.MobilityIncludeHqBonus / 5f + p.ConversionIncludeHqBonus / 5f;
            Assert.Equal(spec, p._specIncludeHq, 3);
            Assert.Equal(12 * 10, m_gear_parts.Instance.ById(10400)._hp);
        }

        [Fact]
        public void CraftChecks_FollowThePlayersStock()
        {
            m_gear_parts engine = m_gear_parts.Instance.ById(10505);
            TMaterial iron = Player.Instance.Materials.Find(a => a.Id == 901001);
            TMaterial alloy = Player.Instance.Materials.Find(a => a.Id == 901003);
            // With 901001 at 2 and 901003 at 1 every requirement is met; 901001 at 1 leaves some
            // but not all met.
            iron.Count = 2;
            alloy.Count = 1;
            Assert.True(engine._haveAllRequiredMaterial);
            iron.Count = 1;
            Assert.False(engine._haveAllRequiredMaterial);
            Assert.True(engine._haveSomeRequiredMaterial);

            // The gear factory (Lv 2, effect 10/10000) takes 0.1% off the assembly price of 5000.
            m_gear guardian = m_gear.Instance.ById(105);
            // 5000 × (1 − 10/10000) = 4995.
            Assert.Equal(4995, guardian._assemblyPriceIncludeDiscount);
            // The player holds a part of gear 105 for every one of the MAX_PARTS slots.
            Assert.Equal(Def.Define.MAX_PARTS, Enumerable.Range(0, Def.Define.MAX_PARTS).Count(t => Player.Instance.HaveParts(105, t)));
            // Exactly the discounted price allows creation; one coin less refuses it.
            Player.Instance.Coin.Value = 4995;
            Assert.True(guardian._canCreateGear);
            Player.Instance.Coin.Value = 4994;
            Assert.False(guardian._canCreateGear);
        }

        [Fact]
        public void NgWords_AreMaskedWithOneStarPerCharacter()
        {
            // Each masked character becomes one star; the unmasked character and " word" stay.
            Assert.Equal("**な**** word", m_ng_word.CheckAndReplaceNgWord("ばかなfool word"));
        }
    }
}
