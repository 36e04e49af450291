using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HeroSearchTests
{
    // CheckPickup (the P button) searches with GetEnemyDPos(All, Ground, 0.5, PickupObject, 0):
    // a map object on the ground closer than 0.5 in any direction can be lifted.
    [Fact]
    public void CheckPickupFindsAGroundMapObjectWithinHalfAUnitInAnyDirection()
    {
        Engine.Reset();
        Hero oHero = Engine.AddSceneObject("Hero", typeof(Hero)).GetComponent<Hero>();
        oHero.meState = Hero.State.Normal;
        Enemy oBox = Engine.AddSceneObject("Box", typeof(Enemy)).GetComponent<Enemy>();
        oBox.mMonsterData = new MonsterData();
        oBox.mMonsterData.meType = MonsterData.Type.MapObject;
        oHero.mEnemyList = new List<Enemy> { oBox };

        oBox.transform.position = new Vector3(0f, 0f, 0.6f);
        Assert.False(oHero.CheckPickup());

        // Behind the hero: angle 0 puts no limit on the direction.
        oBox.transform.position = new Vector3(0.2f, 0f, -0.3f);
        Assert.True(oHero.CheckPickup());

        oBox.mbFly = true;
        Assert.False(oHero.CheckPickup());
    }
}
