/*
 * Checks the damage rules on a pooled bat and the Phy costs, cooldown and buff of the player's
 * skills. It also checks the messages that Do returns for bad commands or names.
 */
using System.Linq;
using Xunit;

// The rules the fights rest on, and what the host answers to a wrong command.
public class RuleTests : GameTest
{
    [Fact]
    public void A_monster_takes_damage_less_its_Def_never_heals_and_comes_back_whole_from_the_pool()
    {
        Play(new PlayerInfo { UID = 1 });
        // Takes a bat that is not patrolling.
        BatMoster bat = All("Bat").Select(g => g.GetComponent<BatMoster>()).First(b => !b.isPatrol);
        // The bat starts with 40 Hp and Def 3, so 3 - 3 deals nothing. Next, 43 - 3 = 40 brings it
        // to 0 without dying. Then 1 - 3 is negative and does not heal, yet at 0 Hp it marks the
        // bat dead.
        bat.Wound(3);
        Assert.Equal(40, bat.Hp);
        bat.Wound(43);
        Assert.Equal((0, false), (bat.Hp, bat.isDie));
        bat.Wound(1);
        Assert.True(bat.isDie);
        Do("wait 2.1");
        Assert.False(bat.gameObject.activeSelf);
        // After 2.1 s the dead bat is back in the pool, and taking it out again resets Hp, NowDef
        // and isDie.
        Pool.Instance.GetObj(bat.gameObject.name);
        Assert.Equal((40, 3, false), (bat.Hp, bat.NowDef, bat.isDie));
    }

    [Fact]
    public void Skills_need_their_Phy_and_the_final_skill_waits_10_seconds_heals_to_full_and_buffs_for_8()
    {
        Play(new PlayerInfo { UID = 1 });
        // The second R falls within the 10 s wait, so only one 50 is spent.
        Do("press R", "wait 0.05", "press R", "wait 0.05");
        Assert.Equal(50, Player.Phy);
        Do("wait 10.1", "press R", "wait 0.05");
        Assert.Equal(70 - 50, Player.Phy);
        Do("press E", "wait 0.05", "press Q", "wait 0.05", "press Mouse1", "wait 0.05");
        // E, Q and Mouse1 together take Phy from 20 down to 5.
        Assert.Equal(20 - 15, Player.Phy);

        Player.Hp = 40;
        Do("send Player001 FianlSkillEffect");
        // The effect heals to the full 50 and raises Atk from 15 to 18 and Def from 2 to 4 for 8
        // s.
        Assert.Equal((50, 18, 4), (Player.Hp, Player.Atk, Player.Def));
        Do("wait 8.1");
        Assert.Equal((15, 2), (Player.Atk, Player.Def));
    }

    [Fact]
    public void A_wrong_command_or_name_says_what_is_wrong_and_changes_nothing()
    {
        string before = Do("look");
        Assert.Contains("unknown command 'jump'", Do("jump"));
        Assert.Contains("no button 'Nothing' on the screen", Do("click Nothing"));
        Assert.Contains("no input field 'BeginPanel'", Do("type BeginPanel 5"));
        Assert.Contains("no slider or toggle 'InfoButton'", Do("set InfoButton 1"));
        Assert.Contains("'Hyper' is not a key", Do("press Hyper"));
        Assert.Contains("no input axis in 'Mouse Z 1'", Do("axis Mouse Z 1"));
        Assert.Contains("SECONDS must be a number", Do("wait soon"));
        Assert.Contains("no active object 'Ghost'", Do("send Ghost Attack"));
        Assert.Contains("Main has no script with a method Fly", Do("send Main Fly"));
        Assert.Contains("no object 'Ghost'", Do("show Ghost"));
        // None of the errors changes the screen.
        Assert.Equal(before, Do("look"));
    }
}
