/*
 * Sets up the lobby before each round. On every entry it refills the people pool and builds the
 * ground from the owned map sets and stage index. It also clears leftover destruction debris and
 * shows the stored name and rank. Finally it rebuilds the bumpers as just a fresh player bumper
 * and frames it at pitch 30 and distance 15. Edits to the name field are written back to
 * UserStateManager.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuState : State
{
    public InputField nameField;
    public RankingInfo rankingInfo;
    
    private BumperManager bumperManager;
    private GroundManager groundManager;
    private PeopleManager peopleManager;
    private UserStateManager userStateManager;
    private DataManager dataManager;
    private MainCamera mainCamera;
    private DestructionEffectManager destructionEffectManager;

    private bool isFirstSetup = true;

    protected override void OnInit()
    {
        bumperManager = ServiceLocator.GetService<BumperManager>();
        groundManager = ServiceLocator.GetService<GroundManager>();
        peopleManager = ServiceLocator.GetService<PeopleManager>();
        userStateManager = ServiceLocator.GetService<UserStateManager>();
        dataManager = ServiceLocator.GetService<DataManager>();
        mainCamera = ServiceLocator.GetService<MainCamera>();
        destructionEffectManager = ServiceLocator.GetService<DestructionEffectManager>();
        
        nameField.onEndEdit.AddListener(OnPlayerNameEdited);

        // Snaps the camera during init, which needs the player bumper to exist already.
        ResetCamera(false);
    }

    private void OnPlayerNameEdited(string newName)
    {
        userStateManager.PlayerName = newName;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        peopleManager.ResetPeople();
        
        var mapSetNames = userStateManager.OwnedMapSets;
        var stageIndex = userStateManager.StageIndex;
        groundManager.GenerateGround(mapSetNames, stageIndex);
        
        destructionEffectManager.ClearDestructions();
        
        nameField.text = userStateManager.PlayerName;
        rankingInfo.UpdateRanking(userStateManager.RankPoint);

        var botSetup = dataManager.GetBotSetup();
        bumperManager.ClearAll();
        bumperManager.GeneratePlayerBumper(botSetup.playerPowerScale);

        // Only the first entry snaps; later entries glide from wherever the last round left the
        // camera.
        ResetCamera(!isFirstSetup);

        isFirstSetup = false;
    }

    private void ResetCamera(bool smoothly)
    {
        mainCamera.interpolationTime = 0.5f;
        mainCamera.rotation = 30;
        mainCamera.ChangeTarget(bumperManager.PlayerBumper.transform, 15);
        mainCamera.UpdatePosition(smoothly);
    }
}
