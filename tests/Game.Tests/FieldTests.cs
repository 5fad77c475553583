/*
 * Builds a small playable island in the engine loop and checks two routines on it: a field that is
 * sown, ripens and is harvested, and a free cat sent on a jump job and back. The constructor
 * clears the static state, builds every component inactive so its fields are set before Awake, and
 * hooks _AdvanceClock to each frame end so the game clock moves with EngineLoop.Run and Step.
 * Dispose unhooks the clock and clears the debug flag and the loop, so the next test class starts
 * from nothing.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// A small island built by hand: the map, the player, the game clock, the cat controller and one
// free cat. The game clock (GameController.GetNowTime) follows the frame loop here.
public class FieldTests : IDisposable
{
    const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    readonly GameController m_Game;
    readonly Character m_Cat;
    readonly Transform m_Free;
    readonly Transform m_Working;

    public FieldTests()
    {
        // Statics outlive a test instance, so the loop and the managers are cleared before
        // anything is made; otherwise a stale grid or cat count from an earlier test would leak
        // in.
        EngineLoop.Reset();
        FieldManager.ResetStaticValues();
        Character.ResetStaticValues();
        DecopartsManager.ResetStaticValues();
        string data = DataDir();
        ItemListParam items = DataAsset.Load<ItemListParam>(data);

        Make<SoundManager>("SoundManager", null);
        Make<MapController>("Map", m => m.m_GameObj = new GameObject("Game"));
        foreach (MapGridController grid in MapController.m_MapGrid)
        {
            grid.m_IsExtended = true;
        }
        Make<PlayerController>("Player", p =>
        {
            p.m_ItemList = items;
            p.m_LvController = DataAsset.Load<LevelController>(data);
            p.m_Level = 1;
        });
        GameObject star = new GameObject("ExpStar");
        star.SetActive(false);
        star.AddComponent<Animation>();
        star.AddComponent<ExperienceStar>();
        m_Game = Make<GameController>("GameController", g =>
        {
            // Left disabled; the test drives its m_DeltaTime itself through _AdvanceClock.
            g.enabled = false;
            g.m_ItemList = items;
            g.m_FieldBox = new GameObject("FieldBox");
            g.m_ExpStar = star;
        });
        Property.debugMenu = true;
        // FrameEnded is reached through the class, so it is static; Dispose must remove this
        // handler, or it would keep advancing a disposed game's clock during later tests.
        EngineLoop.FrameEnded += _AdvanceClock;

        m_Free = new GameObject("Free").transform;
        m_Working = new GameObject("Working").transform;
        Make<CatController>("CatController", c =>
        {
            Set(c, "freeBox", m_Free);
            Set(c, "workingBox", m_Working);
        });
        m_Cat = MakeCat(m_Free);
        PlayerController.AddAllCatCount(1);
        // Runs one frame before any test acts, so the objects made here have been through a frame.
        EngineLoop.Step();
    }

    public void Dispose()
    {
        EngineLoop.FrameEnded -= _AdvanceClock;
        Property.debugMenu = false;
        EngineLoop.Reset();
    }

    void _AdvanceClock()
    {
        // FrameTime is scaled by 10,000,000 into the long units of m_DeltaTime; for example, a
        // 0.02 frame adds 200,000.
        m_Game.m_DeltaTime += (long)(EngineLoop.FrameTime * 10000000);
    }

    [Fact]
    public void PlantedCropRipensAndIsHarvested()
    {
        GameObject obj = new GameObject("FIELD");
        obj.transform.parent = m_Game.m_FieldBox.transform;
        obj.AddComponent<ObjectManager>().m_MapId = 100;
        obj.transform.localPosition = MapController.m_MapGrid[100].m_MapPoint;
        FieldManager field = obj.AddComponent<FieldManager>();
        PlayerController.AddItemCount(ItemList.WHEAT, 1);

        field.CheckType("WHEAT");
        Assert.Equal(FieldManager.FieldState.Sowing_1, field.m_State);
        Assert.Equal(0, PlayerController.GetItemCount(ItemList.WHEAT));
        Assert.Equal(CharacterState.Farming, m_Cat.State);

        // Runs frames for one second past the grow time, so the crop is clearly past ripe rather
        // than exactly at it.
        EngineLoop.Run(field.m_GrowTime + 1f);
        Assert.Equal(FieldManager.FieldState.FINISH, field.m_State);

        field.CheckType("HARVEST");
        Assert.Equal(2, PlayerController.GetItemCount(ItemList.WHEAT));
        Assert.Equal(FieldManager.FieldState.NONE, field.m_State);
    }

    [Fact]
    public void CatSentToWorkRunsTheRoutineToItsEnd()
    {
        Vector3 target = m_Cat.transform.localPosition + new Vector3(2f, 1f, 0f);
        // Sends one free cat to a target 2 right and 1 up from where it stands; the cat moves from
        // the free box to the working box and counts as working.
        CatController.JumpFreeCat(1, target);
        Assert.Equal(CharacterState.DebugJump, m_Cat.State);
        Assert.Equal(m_Working, m_Cat.transform.parent);
        Assert.Equal(1, PlayerController.GetWarkingCatCount());

        // Steps at most 300 frames and stops as soon as the cat leaves DebugJump, so a stuck jump
        // fails the asserts instead of hanging.
        for (int frame = 0; frame < 300 && m_Cat.State == CharacterState.DebugJump; ++frame)
        {
            EngineLoop.Step();
        }
        // The jump ended on the target and the state's last step sent the cat back to walking.
        Assert.Equal(CharacterState.Walk, m_Cat.State);
        Assert.Equal(m_Free, m_Cat.transform.parent);
        Assert.Equal(0, PlayerController.GetWarkingCatCount());
        // The cast to Vector2 drops z, so only the distance on the map plane must be under 0.6.
        Assert.True(((Vector2)(m_Cat.transform.localPosition - target)).magnitude < 0.6f);
    }

    static Character MakeCat(Transform parent)
    {
        GameObject go = new GameObject("Cat");
        // Built inactive so that Character and CharacterAnimeManager see every field set below
        // when they awake at SetActive(true).
        go.SetActive(false);
        go.transform.parent = parent;
        go.transform.localPosition = CharacterStateBase.GetPositionByMapId(194);
        go.AddComponent<exSprite>();
        exSpriteAnimation anime = go.AddComponent<exSpriteAnimation>();
        // Reads the manager's private static table of clip names; each name gets a clip of four
        // empty frames, so every clip the manager may play exists on the exSpriteAnimation.
        IDictionary names = (IDictionary)typeof(CharacterAnimeManager).GetField("anime2names", ANY).GetValue(null);
        foreach (string[] clips in names.Values)
        {
            foreach (string name in clips)
            {
                exSpriteAnimClip clip = new exSpriteAnimClip();
                clip.name = name;
                for (int i = 0; i < 4; ++i)
                {
                    clip.frameInfos.Add(new exSpriteAnimClip.FrameInfo());
                }
                anime.animations.Add(clip);
            }
        }
        Character cat = go.AddComponent<Character>();
        cat.Param = new CatParam();
        CharacterAnimeManager manager = go.AddComponent<CharacterAnimeManager>();
        // shadow, nail and jidandaParticle are private fields, set by reflection to child objects
        // placed at the cat's origin.
        Set(manager, "shadow", Child(go, "Shadow"));
        Set(manager, "nail", Child(go, "Nail").AddComponent<exSprite>());
        Set(manager, "jidandaParticle", Child(go, "Jidanda").AddComponent<ParticleEmitter>());
        go.SetActive(true);
        return cat;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    // Adds the component while its object is inactive, so its fields are set before Awake.
    static T Make<T>(string name, Action<T> setup) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        setup?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    static void Set(object target, string field, object value)
    {
        // GetField returns null for an unknown name, so a renamed field fails here with a
        // NullReferenceException.
        target.GetType().GetField(field, ANY).SetValue(target, value);
    }

    static string DataDir()
    {
        // Walks up from the test binaries' folder to the first src/Data folder; if it reaches the
        // root without finding one, it throws.
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string path = Path.Combine(dir.FullName, "src", "Data");
            if (Directory.Exists(path))
            {
                return path;
            }
        }
        throw new DirectoryNotFoundException("src/Data");
    }
}
