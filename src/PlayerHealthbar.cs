/*
 * Shows the assigned tank's health as an eased slider, a fill color that turns red at low health,
 * and a current / maximum text readout; nothing updates until SetMainTank supplies a tank.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealthbar : MonoBehaviour
{
    public Text PlayerName;
    public Text PlayerHealth;
    public Slider Healthbar;
    public Image _healtbarImage;
    public Image SliderImage;
    private Color DefaultColor;
    private TankController _mainTankController;
    private float _visualValue;
    private float _visualValueRef;

    private void Awake()
    {
        // Saved so the fill can return to its starting color once health rises above the low
        // threshold.
        DefaultColor = _healtbarImage.color;
        Multiplayer multiplayer = FindObjectOfType<Multiplayer>();

        if (multiplayer != null)
        {
            PlayerName.text = PhotonNetwork.playerName;
        }
    }

    private void Start()
    {
        _visualValue = 1f;
    }

    public void SetMainTank(TankController tank)
    {
        _mainTankController = tank;
    }

    private void Update()
    {
        if (_mainTankController == null) return;

        // With livesMax 5 and lifes 2, progress is 0.2 * 2 = 0.4, which counts as low health.
        float livesInterval = 1f / _mainTankController.livesMax;

        float progress = livesInterval * _mainTankController.lifes;

        bool lowHealth = progress <= 0.4f;

        // The bar eases toward progress over about 0.2 seconds, with the velocity kept in
        // _visualValueRef between frames.
        _visualValue = Mathf.SmoothDamp(_visualValue, progress, ref _visualValueRef, 0.2f);

        _healtbarImage.color = lowHealth == true? Color.red : DefaultColor;

        Healthbar.value = _visualValue;
         
        PlayerHealth.text = (lowHealth == true ? "<color=red>" : string.Empty) + (int)_mainTankController.lifes + (lowHealth == true ? "</color>" : string.Empty) + " / " + "<color=green>" + (int)_mainTankController.livesMax + "</color>";
    }
}
