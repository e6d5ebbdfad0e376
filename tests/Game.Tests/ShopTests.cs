using Host;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class ShopTests : GameTest
    {
        // From the host's start, the Hero at level 2 (one skill slot) walks into the host's Shop scene and buys
        // the next weapon: with enough gold the cost is taken and the weapon level rises; with too little nothing changes
        // but the gold counter pulses.
        [Theory, InlineData(0, 1), InlineData(-1, 0)]
        public void BuyingTheNextWeaponTakesItsCostOnlyWhenAffordable(int spare, int bought)
        {
            int cost = Characters.Prefab(Character.Hero).inventory.skillTree.weapons[1].purchaseCost;
            Save save = StartGame();
            save.Deposit(cost + spare, true, false);
            save.GetCurrentCharacter().AddXp(300);
            SceneManager.LoadScene(3);
            Engine.Run(3f);
            Commands.Click("skill tree/weapons/node 1");
            Commands.Click("dialogue box/buttons/confirm");
            Assert.Equal(bought, save.GetCurrentCharacter().primaryAbility);
            Assert.Equal(cost + spare - bought * cost, save.currency);
            Engine.Frame();
            Assert.Equal(bought == 0, Commands.Find("ui/gold").transform.localScale.x > 1f);
        }
    }
}
