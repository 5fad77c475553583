using UnityEngine;

using System.Collections;


// °ÄË’¤ë
public class CharacterState_Build : CharacterStateBase
{
    private ProcessingFacilityManager facility;
    private ObjectManager objManager;

    public CharacterState_Build (Character chara, CharacterAnimeManager anime)
        : base (chara, anime, CharacterState.Build, CharacterStateType.Work)
    {
        // Set here so the interrupt below is also checked while the character is inactive.
        chara.IsCheckInterruptInInactive = true;
        // Completion ends the job right away instead of waiting for the routine to reach a yield.
        RegisterInterruptImmediateAction (_IsCompleted, _GladAndQuit);
    }

    public override IEnumerator Routine (object param, bool resumed )
    {
        var obj = (GameObject)param;
        facility = obj.GetComponent<ProcessingFacilityManager> ();
        objManager = obj.GetComponent<ObjectManager> ();
        var size = objManager.EdgeLength ();

        RegisterMoveTarget (objManager);

        if (!resumed) {
            // ‘Å‚Â–Ú•W‚ÖˆÚ“®
            GotoRunning (objManager, new Vector2Int[] { new Vector2Int (-size + 1, size - 1), new Vector2Int (-size + 2, size) }, false);
            yield return null;
        }

        if (facility.IsBuilding) {
            // ‘Å‚Á‚Ä‚È‚ª‚ç3L‹‚¢‚Ä‚¨‚­
            character.Stop ();
            if (!resumed) {
                // Skipped on resume so the builder is not registered with the facility a second
                // time.
                facility.SetBuildingCat ();
            }
        }

        yield return null;
    }

    private void _GladAndQuit ()
    {
        if (character.IsStop ()) {
            // ƒL[ƒ{[ƒhˆÚ“®‚ðŽÀŒ»‚·‚é‚ÉŠì‚È‚ç‚¸À•W‚ðŒ³‚É–ß‚·
            // „Œã•ûˆÚ“®‚µ‚½ê‡‚Í–ß‚·ÀW‚ÌÝ’èˆá‚¤‚Ì‚Å’²¬“s‡ã‚Ì“_
            SetPosition (GetPositionByMapId (objManager.m_MapId));
            character.Restart ();
        }
        GladAndQuit ();
    }

    private bool _IsCompleted ()
    {
        // False until Routine has set the facility, so the interrupt cannot fire before the job
        // starts.
        return (facility != null ? !facility.IsBuilding : false);
    }
}
