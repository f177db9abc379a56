/*
 * Models one car, either the player or an enemy type, as a Futile container that drives left and
 * right across a layer, jumps with a release-to-cut height, and is tested for hits by overlapping
 * circles. Reset sets the sprite, the top speed and the defaults for a car type, and Update then
 * runs each frame: it accelerates and clamps the horizontal speed, turns or wraps at the layer
 * edges, and moves the jump forward. While the car falls, Update asks Layers.CheckForLanding
 * whether it has landed, then places y from the layer, the hop or jump height and offsetY.
 * StartJump and EndJump are input hooks; EndJump only raises a flag that the next Update acts on.
 * Landing writes jump records into the shared Stats and LocalAchievements singletons through
 * highestPassedCar.
 */
using System.Collections.Generic;
using UnityEngine;

public class Car: FContainer
{
    /// <summary>
    /// Number of antenna animation frames; Update cycles the antenna through them and wraps the
    /// index with a modulo.
    /// </summary>
    private const int NR_OF_ANTENNA_ELEMENTS = 4;

    private FSprite _antenna;
    private FSprite _wheels;
    private FSprite _car;

    /// <summary>
    /// Extra vertical shift that every branch of Update's final positioning adds to y.
    /// </summary>
    public float offsetY;
    
    /// <summary>
    /// Absolute height during a jump, rebuilt each frame from layer.gameY plus _jumpHeight; y
    /// follows it while jumping, after a crash, or when there is no layer.
    /// </summary>
    public float gameY;
    /// <summary>
    /// Update stores the x and gameY from before the move, so the previous frame's position stays
    /// available next to the current one.
    /// </summary>
    public float oldGameX;
    public float oldGameY;

    private float _acc; // a == 1 or a == -1, changes direction. Actually just makes it turn since cars are infinitely horizontal.
    private float _speed; // via Update
    /// <summary>
    /// Per-type top speed set by Reset; Update clamps _speed to plus or minus this value and also
    /// scales the acceleration by it.
    /// </summary>
    private float _maxSpeed;
    /// <summary>
    /// Grows by five per second, so the antenna shows five frames a second.
    /// </summary>
    private float _antennaWobbleProgress;

    private CarStates _state;
    private CarTypes _carType;

    public Layer layer;

    /// <summary>
    /// Width of the playfield; cars turn or wrap at plus or minus half of it.
    /// </summary>
    public float _layerWidth;
    public float _layerScale;

    private float _jumpProgress;
    
    /// <summary>
    /// Upward speed in units per second; it starts at _jumpForce and gravity lowers it every frame.
    /// </summary>
    private float _velocityY;
    private float _jumpHeight;
    private float _accY;
    /// <summary>
    /// Allows only one jump cut per jump; StartJump sets it and the cut clears it.
    /// </summary>
    private bool _jumpEndAllowed;
    /// <summary>
    /// Raised by EndJump and kept until Update can apply the cut.
    /// </summary>
    private bool _jumpShouldEnd;

    /// <summary>
    /// With no cut, the car reaches its apex after 675/1500 = 0.45 s, at a height of 675²/(2·1500)
    /// ≈ 151.9 units.
    /// </summary>
    private float _jumpForce = 675f;
    private float _gravity = 1500f;
    private float _jumpCutOff = 0.35f; // cut the jump when user releases space, but only reduce left-over vertical speed to this much, so he doesn't "stick" to the ground.
    /// <summary>
    /// A cut applies only once the upward speed has dropped below this fraction of _jumpForce
    /// (607.5 at 0.9), so even an instant release gives a short jump and not a flat one.
    /// </summary>
    private float _minJumpFactor = 0.9f;
    
    /// <summary>
    /// The short bounce after landing: _hopProgress runs from 0 to 1 at seven per second, and the
    /// height is a curve scaled to 8 units.
    /// </summary>
    private bool _hopping;
    private float _hopProgress;
    private float _hopHeight;
    
    public float lastSmokeTime;
    
    /// <summary>
    /// Offsets from the container's x and y, which sit at the bottom of the body because the
    /// sprites are anchored at y 0.
    /// </summary>
    public List<CollisionCircle> collisionCircles = new List<CollisionCircle>();

    /// <summary>
    /// Raised on the car that was jumped over, not on the jumper, so it counts how often this car
    /// has been cleared; Reset sets it back to zero.
    /// </summary>
    public int jumpCount; // Bookkeeping for achievements and combos.
    public Layer jumpStartLayer; // Needed when skipping layers while jumping.
    /// <summary>
    /// On landing, this car's jumpCount goes up; a value of 1 marks the first time it was cleared.
    /// </summary>
    public Car highestPassedCar;

    /// <summary>
    /// Static and shared by every car; the constructor fills it once.
    /// </summary>
    static private FAtlasElement[] _antennaElements = new FAtlasElement[NR_OF_ANTENNA_ELEMENTS];

    /// <summary>
    /// Builds the body and wheel sprites and three collision circles; the antenna is created later,
    /// by Reset, and only for the player.
    /// </summary>
    public Car()
    {
        // The array is static, so testing its first slot makes the atlas lookups happen only for
        // the first car ever made.
        if (_antennaElements[0] == null)
        {
            for (int i = 0; i < NR_OF_ANTENNA_ELEMENTS; i++)
            {
                _antennaElements[i] = Futile.atlasManager.GetElementWithName("Antenna_" + i);
            }
        }

        _car = new FSprite("Car");
        _car.anchorY = 0.0f;
        this.AddChild(_car);

        _wheels = new FSprite("Wheels");
        _wheels.anchorY = 0.0f;
        this.AddChild(_wheels);

        // Collision circles
        CollisionCircle circle;

        // One large circle for the body, placed slightly left of centre and higher up, plus two
        // small circles at x ±15 for the wheels.
        circle = new CollisionCircle();
        circle.x = -2.0f;
        circle.y = 19.0f;
        circle.radius = 12.0f;
        collisionCircles.Add(circle);

        circle = new CollisionCircle();
        circle.x = 15.0f;
        circle.y = 9.0f;
        circle.radius = 8.0f;
        collisionCircles.Add(circle);

        circle = new CollisionCircle();
        circle.x = -15.0f;
        circle.y = 9.0f;
        circle.radius = 8.0f;
        collisionCircles.Add(circle);
    }

    /// <summary>
    /// Shows each collision circle as a half-transparent red sprite sized to the circle's diameter
    /// and centred on it, as a child of the car.
    /// </summary>
    void AddCollisionDebug()
    {
        foreach (CollisionCircle circle in collisionCircles)
        {
            FSprite circleSprite = new FSprite("Blank2");
            circleSprite.color = Color.red;
            circleSprite.alpha = 0.5f;
            circleSprite.x = circle.x;
            circleSprite.y = circle.y;
            circleSprite.width = circle.radius *2.0f;
            circleSprite.height = circleSprite.width;
            this.AddChild(circleSprite);
        }
    }

    /// <summary>
    /// Tests every pair of circles from the two cars, adding each circle's offset to its car's x
    /// and y, and returns true on the first overlap. With three circles per car, at most nine pairs
    /// are tested.
    /// </summary>
    public bool CollidesWith(Car car)
    {
        for (int i = 0; i < collisionCircles.Count; i++)
        {
            for (int j = 0; j < car.collisionCircles.Count; j++)
            {
                CollisionCircle circleA = this.collisionCircles[i];
                CollisionCircle circleB = car.collisionCircles[j];
                
                if (NMMath.CirclesIntersect(this.x + circleA.x, this.y + circleA.y, circleA.radius,
                    car.x + circleB.x, car.y + circleB.y, circleB.radius))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Sets up the car for a type and a layer size and puts back values that play changes: alpha
    /// (faded by looping cars), _minJumpFactor (lowered for Enemy_Jump) and jumpCount.
    /// </summary>
    public void Reset(CarTypes carType, float layerWidth, float layerScale)
    {
        _carType = carType;
        _layerWidth = layerWidth;
        _layerScale = layerScale;
        _minJumpFactor = 0.9f;
        this.alpha = 1.0f;
        this.jumpCount = 0;

        // Top speeds are fractions of 1.55 times the layer width. For a 400-unit layer, refWidth
        // is 620, so the player tops out at 310 per second and Enemy_Slow at 93.
        float refWidth = _layerWidth * 1.55f;

        switch (_carType)
        {
            case CarTypes.Player:
                _car.SetElementByName("Car");
                _wheels.SetElementByName("Wheels");

                _maxSpeed = refWidth * 0.5f;

                // The antenna is created on the first player reset and kept after that.
                if (_antenna == null)
                {
                    _antenna = new FSprite(_antennaElements[0]);
                    _antenna.anchorY = 0.0f;
                    this.AddChild(_antenna);
                }
                break;
            
            case CarTypes.Enemy_Normal:
                _car.SetElementByName("Enemy_Normal");
                _wheels.SetElementByName("Wheels");
                _maxSpeed = refWidth * 0.325f;
                break;

            case CarTypes.Enemy_Speed:
                _car.SetElementByName("Enemy_Speed");
                _wheels.SetElementByName("Wheels");
                _maxSpeed = refWidth * 0.75f;
                break;
                
            case CarTypes.Enemy_Slow:
                _car.SetElementByName("Enemy_Slow");
                _wheels.SetElementByName("Wheels");
                _maxSpeed = refWidth * 0.15f;
                break;

            case CarTypes.Enemy_Turn:
                _car.SetElementByName("Enemy_Turn");
                _wheels.SetElementByName("Wheels");
                _maxSpeed = refWidth * 0.375f;
                break;

            case CarTypes.Enemy_Jump:
                _car.SetElementByName("Enemy_Jump");
                _wheels.SetElementByName("Wheels");
                _maxSpeed = refWidth * 0.325f;
                // Lets this type's jump be cut earlier, once the speed is below 0.85 · 675 ≈
                // 573.8.
                _minJumpFactor = 0.85f;
                break;

            case CarTypes.Enemy_Loop:
                _car.SetElementByName("Enemy_Loop");
                _wheels.SetElementByName("Wheels");
                _maxSpeed = refWidth * 0.45f;
                break;
        }
        
        // Every reset car heads right (+1) from a standstill and drives; direction changes only by
        // flipping _acc.
        _acc = 1;
        _speed = 0.0f;
        _state = CarStates.Driving;
    }

    public void Go()
    {
    }

    /// <summary>
    /// Starts a jump only from Driving, which rules out a jump in mid-air or after a crash; a jump
    /// during the landing hop is still allowed, because the state is Driving then. The height
    /// restarts at 0 above the current layer.
    /// </summary>
    public void StartJump()
    {
        if (_state == CarStates.Driving)
        {
            _velocityY = _jumpForce;
            _jumpHeight = 0;
            _state = CarStates.Jumping;
            _jumpShouldEnd = false;
            _jumpEndAllowed = true;
            
            if (_carType == CarTypes.Player)
            {
                // streakCurrent counts consecutive jumps; it goes back to 0 when a landing hop
                // finishes without a new jump.
                Stats.instance.jumpsTotal++;
                Stats.instance.streakCurrent++;
                if (Stats.instance.streakCurrent > Stats.instance.streakRecordGame)
                {
                    Stats.instance.streakRecordGame = Stats.instance.streakCurrent;

                    if (Stats.instance.streakRecordGame > Stats.instance.streakRecordAllTime)
                    {
                        Stats.instance.streakRecordAllTime = Stats.instance.streakRecordGame;
                        // The jump achievements are checked only when the all-time streak record
                        // is beaten.
                        LocalAchievements.instance.CheckJumps();
                    }
                }
            }

            SoundPlayer.instance.PlaySound("Jump");
        }
    }

	/// <summary>
	/// Only raises a request. For example, if space is released at once, the speed of 675 is still
	/// above 607.5, so the request waits; about 0.045 s later the speed falls below it and is cut
	/// to 236.25.
	/// </summary>
	public void EndJump()
	{
        if (_jumpEndAllowed)
        {
            _jumpShouldEnd = true;
        }
	}

    /// <summary>
    /// Fixes scaleX at the current direction, ending the flip blend, and stops all horizontal
    /// motion, because Update skips movement while Crashed.
    /// </summary>
    public void Crash()
    {
        scaleX = dir;
        _state = CarStates.Crashed;
    }

    /// <summary>
    /// Runs each frame: horizontal motion, then the per-state vertical logic, then the final y and
    /// the antenna frame. In the Jumping state it reads layer.gameY, so a jumping car needs a
    /// layer.
    /// </summary>
    public void Update(float time, Layers layers)
    {
        if (_state != CarStates.Crashed)
        {
            // The acceleration is three times the top speed per second: from rest to top speed
            // takes 1/3 s, and a full reverse takes 2/3 s. A dir other than ±1 also scales the
            // acceleration.
            _speed += _acc *3.0f *_maxSpeed *time;
            
            if (_speed > _maxSpeed)
            {
                _speed = _maxSpeed;
            }

            if (_speed < -_maxSpeed)
            {
                _speed = -_maxSpeed;
            }

            oldGameX = x;
            x += _speed *time;

            // A per-type multiple of the body width, used as the margin for the turn and wrap
            // tests below.
            float carWidth = this.width;

            switch (_carType)
            {
                case CarTypes.Player:
                    carWidth = this.width *1.1f;
                    break;
                case CarTypes.Enemy_Normal:
                    carWidth = this.width *0.85f;
                    break;
                case CarTypes.Enemy_Slow:
                    carWidth = this.width *0.6f;
                    break;
                case CarTypes.Enemy_Speed:
                    carWidth = this.width *1.48f;
                    break;
                case CarTypes.Enemy_Turn:
                    carWidth = this.width *0.95f;
                    break;
                case CarTypes.Enemy_Jump:
                    carWidth = this.width *1.1f;
                    break;
                case CarTypes.Enemy_Loop:
                    carWidth = this.width;
                    break;
            }

            if (_carType == CarTypes.Enemy_Loop)
            {
                // Wraps only after the car is fully past the edge. For layerWidth 400 and carWidth
                // 60, crossing x > 230 while heading right moves the car to x = -230.
                if (x -(carWidth *0.5f) > (_layerWidth *0.5f) && _acc > 0) // should loop to the left side
                {
                    x = -(_layerWidth *0.5f) -(carWidth *0.5f);
                }

                if (x +(carWidth *0.5f) < -(_layerWidth *0.5f) && _acc < 0) // should loop to the right side
                {
                    x = (_layerWidth *0.5f) +(carWidth *0.5f);
                }

                // Fades the looping car at the edges. At x = 215, visibleWidth = 200 + 30 - 215 =
                // 15, so the progress is 15/60 = 0.25 before easing; near the centre it is clamped
                // to 1.
                if (_layerWidth < Futile.screen.width)
                {
                    float visibleWidth = _layerWidth *0.5f +(carWidth *0.5f) -Mathf.Abs(x);
                    float alphaProgress = Mathf.Clamp01(visibleWidth /carWidth);
                    this.alpha = NMMath.EaseInOutQuart(alphaProgress);
                }
            }
            else
            {
                // Other cars turn by flipping _acc. The speed then slows gradually, so the car
                // runs on past the margin for a moment; the test on the sign of _acc stops it from
                // flipping back on the next frame.
                if (x +carWidth > (_layerWidth *0.5f) && _acc > 0)
                {
                    _acc *= -1;
                }

                if (x -carWidth < -(_layerWidth *0.5f) && _acc < 0)
                {
                    _acc *= -1;
                }
            }

			// scaleX is blended toward _acc through NMMath.Merge, with a factor scaled by frame
			// time, so the sprite faces the direction it is heading.
			scaleX = NMMath.Merge(scaleX, _acc, 20.0f *time);
        }

        switch (_state)
        {
            case CarStates.Driving:
                // The body bobs by ±0.5 as a function of x while the wheels stay fixed, and the
                // antenna follows the body.
                _car.y = Mathf.Sin(x *0.1f) *0.5f;

                if (_antenna != null)
                {
                    _antenna.y = _car.y;
                }

                if (_hopping)
                {
                    // A hop lasts 1/7 s.
                    _hopProgress += time *7.0f;
                    _hopHeight = NMMath.C_curve(_hopProgress) *8.0f;
                    
                    if (_hopProgress >= 1.0f)
                    {
                        _hopping = false;
                        _hopProgress = 0.0f;
                        _hopHeight = 0.0f;
                        // The player's streak ends with its landing hop unless it jumps again
                        // during the hop.
                        if (_carType == CarTypes.Player)
                        {
                            Stats.instance.streakCurrent = 0;
                        }
                    }
                }
                else
                {
                    _hopHeight = 0.0f;
                }
                
                break;

            case CarStates.Jumping:
                // Applies a pending cut only inside the window between _minJumpFactor and
                // _jumpCutOff times _jumpForce; above it the request waits, and below it the cut
                // would not lower the speed.
                if (_jumpShouldEnd && _jumpEndAllowed)
                {
                    if (_velocityY < _jumpForce *_minJumpFactor && _velocityY > _jumpForce *_jumpCutOff)
                    {
                        _jumpShouldEnd = false;
                        _jumpEndAllowed = false;
                        _velocityY = _jumpForce *_jumpCutOff;
                    }
                }

                // The velocity is updated before the position. At 1/60 s, the first frame gives a
                // speed of 675 - 25 = 650 and a height of about 10.8.
                _velocityY -= _gravity *time;
                _jumpHeight += _velocityY *time;
                oldGameY = gameY;
                gameY = layer.gameY + _jumpHeight;

                // A landing is checked only while the car is falling, so it cannot land on the way
                // up.
                if (_velocityY <= 0f && layers.CheckForLanding(this))
                {
                    _hopping = true;
                    _hopProgress = 0.0f;

                    if (_carType == CarTypes.Player || _carType == CarTypes.Enemy_Jump)
                    {
                        if (highestPassedCar != null)
                        {
                            // The first landing over a given car brings its jumpCount to 1, which
                            // the unique-car checks below test for.
                            highestPassedCar.jumpCount++;
                            
                            if (_carType == CarTypes.Player)
                            {
                                if (highestPassedCar.jumpCount > Stats.instance.jumpsOverSingleCarRecordGame)
                                {
                                    // The record is kept as uint, so the int count is cast.
                                    Stats.instance.jumpsOverSingleCarRecordGame = (uint)highestPassedCar.jumpCount;
                                    
                                    if (Stats.instance.jumpsOverSingleCarRecordGame > Stats.instance.jumpsOverSingleCarRecordAllTime)
                                    {
                                        Stats.instance.jumpsOverSingleCarRecordAllTime = Stats.instance.jumpsOverSingleCarRecordGame;
                                    }

                                    LocalAchievements.instance.CheckJumpsOverCars();
                                }

                                // Each unique-car tally counts only cars on the jumper's own
                                // layer, and only the first clearing of that car.
                                if (highestPassedCar.carType == CarTypes.Enemy_Normal
                                    && highestPassedCar.layer == this.layer
                                    && highestPassedCar.jumpCount == 1) // Ignore cars that has other cars jumping over them too.
                                {
                                    Stats.instance.jumpsOverUniqueRedCarsTotal++;
                                    LocalAchievements.instance.CheckJumpsOverRedCars();
                                }

                                if (highestPassedCar.carType == CarTypes.Enemy_Slow
                                    && highestPassedCar.layer == this.layer
                                    && highestPassedCar.jumpCount == 1) // Ignore cars that has other cars jumping over them too.
                                {
                                    Stats.instance.jumpsOverUniqueYellowCarsTotal++;
                                    LocalAchievements.instance.CheckJumpsOverYellowCars();
                                }

                                if (highestPassedCar.carType == CarTypes.Enemy_Speed
                                    && highestPassedCar.layer == this.layer
                                    && highestPassedCar.jumpCount == 1) // Ignore cars that has other cars jumping over them too.
                                {
                                    Stats.instance.jumpsOverUniquePurpleCarsTotal++;
                                    LocalAchievements.instance.CheckJumpsOverPurpleCars();
                                }

                                if (highestPassedCar.carType == CarTypes.Enemy_Turn
                                    && highestPassedCar.layer == this.layer
                                    && highestPassedCar.jumpCount == 1) // Ignore cars that has other cars jumping over them too.
                                {
                                    Stats.instance.jumpsOverUniqueBlackCarsTotal++;
                                    LocalAchievements.instance.CheckJumpsOverBlackCars();
                                }

                                if (highestPassedCar.carType == CarTypes.Enemy_Loop
                                    && highestPassedCar.layer == this.layer
                                    && highestPassedCar.jumpCount == 1) // Ignore cars that has other cars jumping over them too.
                                {
                                    Stats.instance.jumpsOverUniqueOrangeCarsTotal++;
                                    LocalAchievements.instance.CheckJumpsOverOrangeCars();
                                }
                            }

                            // An Enemy_Jump car clearing the player counts as the player dodging
                            // under it.
                            if (_carType == CarTypes.Enemy_Jump
                                && highestPassedCar.carType == CarTypes.Player
                                && highestPassedCar.layer == this.layer
                                && highestPassedCar.jumpCount == 1) // Ignore cars that has other cars jumping over them too.
                            {
                                Stats.instance.dodgesUnderUniqueBlueCarsTotal++;
                                LocalAchievements.instance.CheckDodgesUnderBlueCars();
                            }
                        }
                    }

                    // Back to Driving with the hop running; the streak resets when the hop ends,
                    // unless StartJump comes first.
                    _state = CarStates.Driving;
                }

                break;

            case CarStates.Crashed:
                break;
        }

        if (_state == CarStates.Jumping || _state == CarStates.Crashed || layer == null) // null for TitleCopy car.
        {
            y = gameY + offsetY;
        }
        else
        {
            // During a hop, the layer's bounceHeight is ignored.
            if (_hopHeight > 0)
            {
                y = layer.gameY + _hopHeight + offsetY;
            }
            else
            {
                y = layer.gameY + layer.bounceHeight + offsetY;
            }
        }

        if (_antenna != null)
        {
            _antennaWobbleProgress += time *5.0f;
            // For example, a progress of 6.3 gives frame 6 % 4 = 2.
            int antennaElementIndex = (int)_antennaWobbleProgress %NR_OF_ANTENNA_ELEMENTS;
            _antenna.element = _antennaElements[antennaElementIndex];
        }
    }

    /// <summary>
    /// Reads or writes _acc directly, so setting it changes the heading and also the size of the
    /// acceleration.
    /// </summary>
    public float dir
    {
        get { return _acc; }
        set { _acc = value; }
    }

    public CarTypes carType
    {
        get { return _carType; }
    }

    /// <summary>
    /// The setter skips the setup that StartJump and Crash do.
    /// </summary>
    public CarStates state
    {
        get { return _state; }
        set { _state = value; }
    }

    /// <summary>
    /// The body sprite's width, used as the base for the per-type widths in Update.
    /// </summary>
    public float width
    {
        get { return _car.width; }
    }
    
    public float height
    {
        get { return _car.height; }
    }
    
    /// <summary>
    /// A new value takes effect as a clamp on the next Update.
    /// </summary>
    public float maxSpeed
    {
        get { return _maxSpeed; }
        set { _maxSpeed = value; }
    }
}
