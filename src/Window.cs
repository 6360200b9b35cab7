/*
 * Represents one building window, which can have a glass bottom, a fire, a pulsing help sign, a
 * survivor or a coin. The fire, help sign, survivor and coin go into a caller-supplied top
 * container. They are placed from the window's x and layer.y, so Setup must assign layer before
 * AddFire, AddCoin or AddSurvivor. Douse puts out a fire unless it is Hot, updates the stats and,
 * when help was needed, counts a rescue. Update advances the fire, the help pulse and the
 * survivor.
 */
using UnityEngine;

public class Window : FContainer
{
    /// <summary>
    /// Fire, survivors and coins sit this far below the layer's y.
    /// </summary>
    static float _bottomGlassOffset = -24;
    FSprite _glassBottom;
    Fire _fire;
    bool _onFire;
    bool _hit;
    FSprite _help;
    float _helpProgress;
    bool _helpNeeded;
    public Layer layer;
    public Rect hitRect;
    private Survivor _survivor;
    private Coin _coin;

    public Window()
    {
        _glassBottom = new FSprite("Glass_0");
        AddChild(_glassBottom);

        _fire = new Fire();
        _fire.y = _bottomGlassOffset;
        AddChild(_fire);

        _help = new FSprite("Help");
        _help.anchorX = 0;
        _help.anchorY = 0;

        // The hit area is centred horizontally and covers 80% of the glass width. Vertically it
        // spans from −25% to +10% of the element's source height.
        hitRect = new Rect(
            -_glassBottom.width * 0.4f,
            -_glassBottom.element.sourceSize.y * 0.25f,
            _glassBottom.width * 0.8f,
            _glassBottom.element.sourceSize.y * 0.35f
            );
    }

    /// <summary>
    /// Reset detaches the sprites but keeps _coin, _onFire, _helpNeeded and the survivor. The glass
    /// element follows subType: for example, 2 gives "Glass_2".
    /// </summary>
    public void Reset(int subType)
    {
        _help.RemoveFromContainer();
        _fire.RemoveFromContainer();
        if (_coin != null)
        {
            _coin.RemoveFromContainer();
        }

        // Glass sprites for different subTypes
        _glassBottom.SetElementByName("Glass_" + subType);
    }

    public void AddFire(FContainer topLayer, FireTypes fireType)
    {
        // A fire replaces the survivor and the glass bottom.
        RemoveSurvivor();

        if (_glassBottom.container != null)
        {
            _glassBottom.RemoveFromContainer();
        }
        _fire.Reset(fireType);
        // The fire is placed and added only when not already in a container, which prevents adding
        // it twice.
        if (_fire.container == null)
        {
            _fire.x = x;
            _fire.y = layer.y + _bottomGlassOffset;
            topLayer.AddChild(_fire);
        }
        _onFire = true;
    }

    public void AddCoin(Coin coin, FContainer topLayer)
    {
        coin.x = x;
        // The coin's bottom edge sits 1 unit above the fire and survivor baseline.
        coin.y = layer.y + _bottomGlassOffset + coin.height * 0.5f + 1;

        coin.baseX = coin.x;
        coin.baseY = coin.y;

        _coin = coin;

        topLayer.AddChild(coin);
    }

    public void RemoveCoin()
    {
        if (_coin != null)
        {
            _coin.RemoveFromContainer();
            _coin = null;
        }
    }

    public bool IsFreeForCoin()
    {
        // A window takes a coin only when it is neither burning nor showing a glass bottom.
        return !_onFire && (_glassBottom.container == null);
    }

    public void Setup(Layer layer, bool glassBottom, bool fire, FireTypes fireType, bool helpNeeded, FContainer topLayer)
    {
        this.layer = layer;

        if (fire)
        {
            // A burning window never shows a glass bottom.
            glassBottom = false;
            _fire.Reset(fireType);
        }

        // Glass bottom
        if (glassBottom && _glassBottom.container == null)
        {
            AddChild(_glassBottom);
        }
        else if (!glassBottom && _glassBottom.container != null)
        {
            _glassBottom.RemoveFromContainer();
        }

        // Fire
        if (fire && _fire.container == null)
        {
            _fire.x = x;
            _fire.y = layer.y + _bottomGlassOffset;
            topLayer.AddChild(_fire);
        }
        else if (!fire && _fire.container != null)
        {
            _fire.RemoveFromContainer();
        }

        // Help
        if (helpNeeded && _help.container == null)
        {
            _help.x = x + 10;
            _help.y = layer.y + 6;
            topLayer.AddChild(_help);
        }
        else if (!helpNeeded && _help.container != null)
        {
            _help.RemoveFromContainer();
        }

        // Every Setup clears any survivor, whatever the flags.
        RemoveSurvivor();

        _onFire = fire;
        _helpNeeded = helpNeeded;
    }

    public void Douse()
    {
        // Hot fires cannot be doused. Nothing changes and no stats are counted.
        if (_fire.fireType == FireTypes.Hot)
        {
            return;
        }

        _onFire = false;
        _fire.Douse();

        SoundPlayer.instance.PlaySound("Extinguish");

        Stats.instance.firesExtinguishedGame++;
        Stats.instance.firesExtinguishedTotal++;
        if (_helpNeeded)
        {
            _help.RemoveFromContainer();
            _helpNeeded = false;

            Stats.instance.peopleSavedGame++;
            Stats.instance.peopleSavedTotal++;

            // The pitch rises with the number of rescues this game. For example, 10 saved gives 1
            // + 0.3 × 0.5 = 1.15.
            float pitch = NMMath.Lerp(1, 1.3f, Stats.instance.peopleSavedGame / 20.0f);
            SoundPlayer.instance.PlaySoundDelayed("Save", 0.3f, pitch);
        }
    }

    public void AddSurvivor(Survivor survivor, FContainer topLayer)
    {
        _survivor = survivor;

        _survivor.x = x;
        _survivor.y = layer.y + _bottomGlassOffset;
        _survivor.baseY = _survivor.y;
        topLayer.AddChild(_survivor);
    }

    public void RemoveSurvivor()
    {
        if (_survivor != null)
        {
            _survivor.RemoveFromContainer();
            _survivor = null;
        }
    }

    public void Update(float time)
    {
        if (_fire != null && _fire.state != FireStates.Done)
        {
            _fire.Update(time);
            // A finished fire is detached once. After that the state check skips it.
            if (_fire.state == FireStates.Done)
            {
                _fire.RemoveFromContainer();
            }
        }

        if (_help != null && _helpNeeded)
        {
            _helpProgress += time;
			// helpProgress wraps within [0,1).
			_helpProgress = RXMath.Mod(_helpProgress, 1.0f);

            // The pulse is 0 for the first half of each cycle, then ramps from 0 to 1. For
            // example, 0.75 gives 0.5, and the scale moves between 1 and 1.2 through C_curve.
            float normalisedPulse = Mathf.Clamp01(_helpProgress * 2 - 1);

            _help.scale = NMMath.Lerp(1, 1.2f, NMMath.C_curve(normalisedPulse));
        }

        if (_survivor != null)
        {
            _survivor.Update(time);
        }
    }

    public bool onFire { get { return _onFire; } }
    public bool helpNeeded { get { return _helpNeeded; } }
    public Survivor survivor { get { return _survivor; } }
    public Coin coin { get { return _coin; } }

    public bool hit
    {
        get
        {
            return _hit;
        }
        set
        {
            _hit = value;
        }
    }
}
