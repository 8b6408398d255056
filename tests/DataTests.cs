/*
 * Checks the shipped data and prefabs through the game's own managers and resources, using
 * simulated time. It covers the key bindings that XMLGameDataMgr reads and writes, the public
 * object fields of every panel and monster prefab, and the monster prefabs' tag, layer and boss
 * flag. It also drives a set of small scene and Animator helper scripts. Each test loads what it
 * needs itself, so the tests share no state beyond what the managers persist between a save and a
 * load.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The data and prefabs the game ships, loaded through the game's own managers.
public class DataTests : GameTest
{
    [Fact]
    public void The_key_bindings_load_as_15_KeyCodes_in_slot_order_and_a_name_that_is_no_key_keeps_its_slot()
    {
        // Loading fills keyCodeslist from the saved names by position, so each of the fifteen
        // slots keeps its meaning. Slot 4 holds Space and slot 5 holds Mouse0, as the settings
        // tests also rely on.
        XMLGameDataMgr.Instance.LoadKeyCode();
        Assert.Equal(new[] { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.Space, KeyCode.Mouse0, KeyCode.LeftShift, KeyCode.Mouse1,
                KeyCode.LeftControl, KeyCode.Q, KeyCode.E, KeyCode.R, KeyCode.B, KeyCode.I, KeyCode.Escape },
            XMLGameDataMgr.Instance.keyCodeslist);

        // Saving a lowercase name and reloading checks that a name matching no KeyCode becomes
        // KeyCode.None in its own slot. The count stays 15 and slot 5 still reads Mouse0, so later
        // slots do not shift.
        XMLGameDataMgr.Instance.operationKeyCodeData.KeyCodeList[4].KeyName = "space";
        XMLGameDataMgr.Instance.SaveKeyCode();
        XMLGameDataMgr.Instance.LoadKeyCode();
        Assert.Equal((15, KeyCode.None, KeyCode.Mouse0), (XMLGameDataMgr.Instance.keyCodeslist.Count, XMLGameDataMgr.Instance.keyCodeslist[4],
            XMLGameDataMgr.Instance.keyCodeslist[5]));
    }

    // A prefab object named otherwise than the field that wants it leaves the field empty.
    [Fact]
    public void Every_prefab_gives_each_script_the_objects_it_names()
    {
        // Every BasePanel subclass except the two excluded must have a prefab under UI named after
        // the class. Two extra UI prefabs and each monster's ResourcesName join the list.
        var prefabs = typeof(BasePanel).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BasePanel)) && t != typeof(KeyCodeDown) && t != typeof(ChangeOperationKeyPanel))
            .Select(t => "UI/" + t.Name).Concat(new[] { "UI/JsonUIDButton", "UI/TreeUIpos" })
            .Concat(JsonPlayerGameDataMgr.Instance.mosterData.MosterDataList.Select(m => m.ResourcesName));
        foreach (string path in prefabs)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            Assert.True(prefab != null, path);
            // Every MonoBehaviour anywhere in the prefab's hierarchy is checked, not only the
            // root's.
            foreach (MonoBehaviour script in prefab.Tree().SelectMany(g => g.components.OfType<MonoBehaviour>()))
            {
                foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                    .Where(f => typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameObject) || f.FieldType == typeof(System.Collections.Generic.List<UnityEngine.UI.Button>)))
                {
                    object value = f.GetValue(script);
                    // A Unity object is tested through its own bool conversion, so an empty
                    // reference fails, and a Button list must hold at least one entry. Fields
                    // whose names end in HPinfo may stay empty. The message names the prefab, the
                    // script and the field.
                    Assert.True(value is UnityEngine.Object o ? o : value is IList list && list.Count > 0
                        || f.Name.EndsWith("HPinfo"), $"{path}: {script.GetType().Name}.{f.Name}");
                }
            }
        }
    }

    [Fact]
    public void Each_monster_prefab_is_on_the_Moster_layer_with_the_tag_its_attackers_look_for()
    {
        // The array is indexed by MosterID, so IDs must run from 0 to 6 and each prefab's tag must
        // be the name at its ID. Only IDs 4 and 5 may be bosses.
        var expected = new[] { "Bat", "Egglet", "Spider", "Phantom", "BossShadow", "BossSpiderKing", "Bumble" };
        foreach (MosterInfo info in JsonPlayerGameDataMgr.Instance.mosterData.MosterDataList)
        {
            GameObject prefab = Resources.Load<GameObject>(info.ResourcesName);
            Assert.Equal((expected[info.MosterID], LayerMask.NameToLayer("Moster"), info.MosterID == 4 || info.MosterID == 5),
                (prefab.tag, prefab.layer, info.isBoss));
            Assert.NotNull(prefab.GetComponent<Animator>());
            Assert.NotNull(prefab.GetComponent<Collider>());
        }
    }

    [Fact]
    public void Scene_helpers_move_turn_destroy_set_parameters_and_load_scenes()
    {
        var camera = new GameObject("Camera").AddComponent<ModularTerrainCameraControl>();
        camera.cameraMoveSpeed_x = 6;
        var clouds = new GameObject("Clouds").AddComponent<ModularTerrainCloudsControl>();
        clouds.cloudsMoveSpeed_z = 3;
        var sun = new GameObject("Sun").AddComponent<ModularTerrainSunControl>();
        sun.sunRotationSpeed_y = 10;
        var effect = new GameObject("Effect");
        ParticleSystem particles = effect.AddComponent<ParticleSystem>();
        effect.AddComponent<AutoDestroyPS>();
        // After one second at speeds of 6, 3 and 10 per second, the camera should be at x 6, the
        // clouds at z 3 and the sun turned 10 degrees.
        Do("wait 1");
        Assert.Equal((6f, 3f, 10f), (camera.transform.position.x, clouds.transform.position.z, sun.transform.eulerAngles.y), new Near());
        // Counting the first second, this wait ends 0.1 s before duration plus start lifetime, so
        // the effect must still exist; 0.2 s more passes that point and it must be gone. For
        // example, with 5 + 5 the checks fall at 9.9 s and 10.1 s.
        Do($"wait {particles.main.duration + particles.main.startLifetimeMultiplier - 1.1f}");
        Assert.True(effect != null);
        Do("wait 0.2");
        Assert.True(effect == null);

        var animator = new GameObject("Animated").AddComponent<Animator>();
        var door = new BoolOperator2 { boolName = "Open", status = true };
        // With status true, entering and updating the state leave the parameter false, and leaving
        // the state sets it true.
        door.OnStateEnter(animator, default, 0);
        door.OnStateUpdate(animator, default, 0);
        Assert.Equal(false, animator.parameters["Open"]);
        door.OnStateExit(animator, default, 0);
        Assert.Equal(true, animator.parameters["Open"]);
        var timer = new ResetTimer { timerName = "Idle" };
        // Each update adds one frame's deltaTime, so two updates give twice that value, compared
        // to four places. Leaving the state puts it back to zero.
        timer.OnStateUpdate(animator, default, 0);
        timer.OnStateUpdate(animator, default, 0);
        Assert.Equal(2 * Time.deltaTime, (float)animator.parameters["Idle"], 4);
        timer.OnStateExit(animator, default, 0);
        Assert.Equal(0f, animator.parameters["Idle"]);

        Play(new PlayerInfo { UID = 1 });
        new GameObject("Level").AddComponent<LevelMgr>().LoadLevel("CarbonScene");
        Do("wait 0.1");
        Assert.Equal("CarbonScene", Scene);
        // The dungeon scene must hold exactly one spider king.
        Assert.Single(All("BossSpiderKing"));
    }

    /// <summary>
    /// Compares three floats within 0.01 each. GetHashCode returns the same value for every tuple,
    /// so Equals alone decides.
    /// </summary>
    class Near : System.Collections.Generic.IEqualityComparer<(float, float, float)>
    {
        public bool Equals((float, float, float) a, (float, float, float) b) =>
            Math.Abs(a.Item1 - b.Item1) < 0.01 && Math.Abs(a.Item2 - b.Item2) < 0.01 && Math.Abs(a.Item3 - b.Item3) < 0.01;
        public int GetHashCode((float, float, float) a) => 0;
    }
}
