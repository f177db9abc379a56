/*
 * Runs a fixed-capacity confetti particle system drawn as one Futile facet node, where each piece
 * is a quad in a single mesh. AddConfetti takes a piece from a stack of free pieces, or overwrites
 * one when the stack is empty, and gives it random motion, delay, lifetime, size and spin. Update
 * moves, wobbles, flips and fades the live pieces and pushes expired ones back onto the stack;
 * Redraw and PopulateRenderLayer then write every quad into the render layer when the mesh is
 * marked dirty. The first AddConfetti sets up the facets with its element's atlas, and every later
 * element must come from that same atlas.
 */
using System;
using UnityEngine;

// Based on FParticleNode.
public class Confetti: FFacetNode
{
    /// <summary>
    /// Added to the falling speed once per Update call, not scaled by time.
    /// </summary>
    public float accelY = -5.0f; // Gravity-like.
    public float accelX;

    private int _maxParticleCount;	// Total particle capacity.
    private Snippet[] _particles;   // All particles.
    /// <summary>
    /// A stack of free pieces; the top is at index _availableParticleCount - 1.
    /// </summary>
    private Snippet[] _availableParticles;  // Particles ready
    private int _availableParticleCount;	// Number of available particles
    /// <summary>
    /// Used only when the stack is empty: it walks down this array from the end to pick a piece to
    /// overwrite, and wraps back to the end after 0.
    /// </summary>
    private int _unavailableParticleIndex;
    private bool _hasInited;
    private bool _isMeshDirty;
    public Color color;
    public bool shouldNewParticlesOverwriteExistingParticles = true;

    /// <summary>
    /// Every piece starts on the free stack, and both arrays begin by holding the same objects in
    /// the same order.
    /// </summary>
    public Confetti(int maxParticleCount)
    {
        _maxParticleCount = maxParticleCount;
        _particles = new Snippet[_maxParticleCount];
        _availableParticles = new Snippet[_maxParticleCount];
        _availableParticleCount = _maxParticleCount;
        _unavailableParticleIndex = _maxParticleCount -1;

        for (int i = 0; i < _maxParticleCount; i++)
        {
            _particles[i] = _availableParticles[i] = new Snippet();
        }
    }

    public void AddConfetti(float x, float y, FAtlasElement element, Color startColor)
    {
        if (_hasInited)
        {
            if (element.atlas != _atlas)
            {
                throw new FutileException("All elements added to a particle system must be from the same atlas");
            }
        }
        else
        {
            _hasInited = true;
            // Sets aside one quad for each piece of the full capacity, whether it is live or not.
            Init(FFacetType.Quad, element.atlas, _maxParticleCount);
            if (this.stage != null) { this.stage.HandleFacetsChanged(); }
        }

        Snippet p;

        if (_availableParticleCount == 0) // ran out of particles.
        {
            if (shouldNewParticlesOverwriteExistingParticles)
            {
                // Takes a slot that may hold a piece still in flight and reuses it as is, leaving
                // the free count at zero.
                p = _availableParticles[_unavailableParticleIndex--];
                if (_unavailableParticleIndex < 0) _unavailableParticleIndex = _maxParticleCount -1;
            }
            else
            {
                return;
            }
        }
        else
        {
            _availableParticleCount--;
            p = _availableParticles[_availableParticleCount];
        }

        // Each piece drifts right at 10 to 20 units per second and starts out falling.
        p.velocity.x = NMRandom.Range(10f, 20f);
        p.velocity.y = NMRandom.Range(-5f, -50f);
        p.x = x;
        p.baseX = x;
        p.gameY = y;
        
        p.waggle = NMRandom.Float(1000f);
        
        // Maps screen-centred x to 0 at the left edge and 1 at the right. At x = 0 this gives 0.5
        // and a maximum delay of 0.3 s, so pieces further right start later.
        float xp = (x +(Futile.screen.width *0.5f)) /Futile.screen.width;
        float maxDelay = NMMath.Lerp(0.1f, 0.5f, xp);
        
        p.delay = NMRandom.Range(0f, maxDelay);
        // The lifetime counts down from the moment the piece is added, delay included.
        p.timeRemaining = NMRandom.Range(1f, 2f);
        // The phase of the cosine that flips the piece's width in Update.
        p.scaleOffset = NMRandom.Float(100f);
        p.scaleX = NMRandom.Range(0.2f, 0.3f);
        p.scaleY = p.scaleX;
        p.color = startColor;
        p.colorStart = startColor;
        p.colorProgress = 0.0f;
        p.alpha = 1.0f;

        p.elementHalfWidth = element.sourceSize.x *0.5f;
        p.elementHalfHeight = element.sourceSize.y *0.5f;
        p.uvTopLeft = element.uvTopLeft;
        p.uvTopRight = element.uvTopRight;
        p.uvBottomRight = element.uvBottomRight;
        p.uvBottomLeft = element.uvBottomLeft;
        // Unscaled corners around the piece's centre; the rotated results are scaled by scaleX and
        // scaleY when drawn.
        p.initialTopLeft = new Vector2(-p.elementHalfWidth, p.elementHalfHeight);
        p.initialTopRight = new Vector2(p.elementHalfWidth, p.elementHalfHeight);
        p.initialBottomRight = new Vector2(p.elementHalfWidth, -p.elementHalfHeight);
        p.initialBottomLeft = new Vector2(-p.elementHalfWidth, -p.elementHalfHeight);

        p.rotation = NMRandom.Range(0, 360);
        p.rotationDeltaPerSecond = NMRandom.Range(-5, 5);

        // With a spin rate of zero, the corners are rotated once here and Update skips the
        // rotation math for this piece.
        if (p.rotationDeltaPerSecond == 0)
        {
            p.doesNeedRotationUpdates = false;
            
            if (p.rotation == 0)
            {
                p.resultTopLeftX = p.initialTopLeft.x;
                p.resultTopLeftY = p.initialTopLeft.y;
                p.resultTopRightX = p.initialTopRight.x;
                p.resultTopRightY = p.initialTopRight.y;
                p.resultBottomRightX = p.initialBottomRight.x;
                p.resultBottomRightY = p.initialBottomRight.y;
                p.resultBottomLeftX = p.initialBottomLeft.x;
                p.resultBottomLeftY = p.initialBottomLeft.y;
            }
            else
            {
                // A standard 2D rotation of each corner, with the angle in radians.
                float sin = (float)Math.Sin(p.rotation);
                float cos = (float)Math.Cos(p.rotation);

                float xt = p.initialTopLeft.x;
                float yt = p.initialTopLeft.y;
                p.resultTopLeftX = xt*cos - yt*sin;
                p.resultTopLeftY = xt*sin + yt*cos;

                xt = p.initialTopRight.x;
                yt = p.initialTopRight.y;
                p.resultTopRightX = xt*cos - yt*sin;
                p.resultTopRightY = xt*sin + yt*cos;
        
                xt = p.initialBottomRight.x;
                yt = p.initialBottomRight.y;
                p.resultBottomRightX = xt*cos - yt*sin;
                p.resultBottomRightY = xt*sin + yt*cos;
        
                xt = p.initialBottomLeft.x;
                yt = p.initialBottomLeft.y;
                p.resultBottomLeftX = xt*cos - yt*sin;
                p.resultBottomLeftY = xt*sin + yt*cos;
            }
        }
        else
        {
            p.doesNeedRotationUpdates = true;
        }
    }

    /// <summary>
    /// Pushes every live piece back onto the stack and marks it inactive; the next mesh build hides
    /// them all.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < _maxParticleCount; i++)
        {
            Snippet p = _particles[i];
            
            if (p.timeRemaining <= 0) // p is inactive
            {
                continue;
            }

            _availableParticles[_availableParticleCount] = p;
            _availableParticleCount++;
            p.timeRemaining = 0.0f;
        }

        _isMeshDirty = true;
    }

    /// <summary>
    /// offsetY is added only to the drawn y, so the caller can shift all the confetti without
    /// changing the simulated gameY.
    /// </summary>
    public void Update(float time, float offsetY)
    {
        for (int i = 0; i < _maxParticleCount; ++i)
        {
            Snippet p = _particles[i];
            
            if (p.timeRemaining <= 0) // p is inactive
            {
                continue;
            }
            
            // A piece whose time runs out within this frame is freed now, not left to go negative.
            if (p.timeRemaining <= time) // timed out, make available.
            {
                _availableParticles[_availableParticleCount] = p;
                _availableParticleCount++;
                p.timeRemaining = 0.0f;
                continue;
            }

            p.delay -= time;
            p.timeRemaining -= time;

            // Fades over the last 0.2 s: a remaining time of 0.1 gives eased alpha at 0.5, and
            // anything over 0.2 clamps to full.
            if (p.timeRemaining <= 1.0f)
            {
                p.alpha = NMMath.EaseOutCubic(Mathf.Clamp01(p.timeRemaining *5.0f));
            }

            p.scaleOffset += 10 *time;
            // The width swings between -scaleY and +scaleY while the height stays the same, which
            // makes the quad look as if it tumbles.
            p.scaleX = Mathf.Cos(p.scaleOffset) *p.scaleY;

            // While delayed, a piece does not move and PopulateRenderLayer skips drawing it, but
            // its lifetime still runs down.
            if (p.delay <= 0.0f)
            {
                p.velocity.y += accelY;
                p.waggle += 10 *time;

                p.baseX += p.velocity.x *time;
                // x wobbles by ±4 around the drifting baseX.
                p.x = p.baseX + Mathf.Sin(p.waggle) *4.0f;

                p.gameY += p.velocity.y *time;
                p.y = p.gameY +offsetY;
            }

            if (p.doesNeedRotationUpdates)
            {
                p.rotation += p.rotationDeltaPerSecond *time;

                float sin = (float)Math.Sin(p.rotation);
                float cos = (float)Math.Cos(p.rotation);

                float xt = p.initialTopLeft.x;
                float yt = p.initialTopLeft.y;
                p.resultTopLeftX = xt*cos - yt*sin;
                p.resultTopLeftY = xt*sin + yt*cos;

                xt = p.initialTopRight.x;
                yt = p.initialTopRight.y;
                p.resultTopRightX = xt*cos - yt*sin;
                p.resultTopRightY = xt*sin + yt*cos;
        
                xt = p.initialBottomRight.x;
                yt = p.initialBottomRight.y;
                p.resultBottomRightX = xt*cos - yt*sin;
                p.resultBottomRightY = xt*sin + yt*cos;
        
                xt = p.initialBottomLeft.x;
                yt = p.initialBottomLeft.y;
                p.resultBottomLeftX = xt*cos - yt*sin;
                p.resultBottomLeftY = xt*sin + yt*cos;
            }
        }

        _isMeshDirty = true;
    }

    public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        // Read before UpdateDepthMatrixAlpha, so the state from before that update decides whether
        // the mesh is rebuilt.
        bool isMatrixDirty = _isMatrixDirty;
        
        UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
        
        if (shouldUpdateDepth)
        {
            // A depth update can reassign facets and so move _firstFacetIndex, which forces a
            // rebuild below.
            UpdateFacets();
        }

        if (isMatrixDirty || shouldForceDirty || shouldUpdateDepth)
        {
            _isMeshDirty = true;
        }
        
        if (_isMeshDirty)
        {
            PopulateRenderLayer();
        }
    }

    /// <summary>
    /// Each piece owns four vertices, from _firstFacetIndex · 4, in array order and whether or not
    /// it is live. A hidden piece collapses to one point far along z and draws nothing.
    /// </summary>
    public override void PopulateRenderLayer()
    {
        if (_isOnStage && _firstFacetIndex != -1)
        {
            _isMeshDirty = false;

            Vector3[] verts = _renderLayer.vertices;
            Vector2[] uvs = _renderLayer.uvs;
            Color[] cols = _renderLayer.colors;
            
            float ma = _concatenatedMatrix.a;
            float mb = _concatenatedMatrix.b;
            float mc = _concatenatedMatrix.c;
            float md = _concatenatedMatrix.d;
            float mtx = _concatenatedMatrix.tx;
            float mty = _concatenatedMatrix.ty;
            
            int vertIndex = _firstFacetIndex *4;
            int vertIndex1 = vertIndex +1;
            int vertIndex2 = vertIndex +2;
            int vertIndex3 = vertIndex +3;

            for (int i = 0; i < _maxParticleCount; i++)
            {
                Snippet p = _particles[i];
                
                if (p.timeRemaining <= 0.0 || p.delay > 0.0) // p is inactive
                {
                    verts[vertIndex].Set(50.0f, 0.0f, 1000000.0f);
                    verts[vertIndex1].Set(50.0f, 0.0f, 1000000.0f);
                    verts[vertIndex2].Set(50.0f, 0.0f, 1000000.0f);
                    verts[vertIndex3].Set(50.0f, 0.0f, 1000000.0f);
                }
                else
                {
                    float sx, sy;
                    float scaleX = p.scaleX;
                    float scaleY = p.scaleY;

                    sx = p.x + p.resultTopLeftX *scaleX;
                    sy = p.y + p.resultTopLeftY *scaleY;
                    // Applies the node's concatenated 2D affine matrix; the corners go top-left,
                    // top-right, bottom-right, bottom-left, matching the UVs.
                    verts[vertIndex] = new Vector3(sx *ma + sy *mc + mtx, sx *mb + sy *md + mty, _meshZ);

                    sx = p.x + p.resultTopRightX *scaleX;
                    sy = p.y + p.resultTopRightY *scaleY;
                    verts[vertIndex1] = new Vector3(sx *ma + sy *mc + mtx, sx *mb + sy *md + mty, _meshZ);

                    sx = p.x + p.resultBottomRightX *scaleX;
                    sy = p.y + p.resultBottomRightY *scaleY;
                    verts[vertIndex2] = new Vector3(sx *ma + sy *mc + mtx, sx *mb + sy *md + mty, _meshZ);

                    sx = p.x + p.resultBottomLeftX *scaleX;
                    sy = p.y + p.resultBottomLeftY *scaleY;
                    verts[vertIndex3] = new Vector3(sx *ma + sy *mc + mtx, sx *mb + sy *md + mty, _meshZ);

                    uvs[vertIndex] = p.uvTopLeft;
                    uvs[vertIndex1] = p.uvTopRight;
                    uvs[vertIndex2] = p.uvBottomRight;
                    uvs[vertIndex3] = p.uvBottomLeft;
                    
                    cols[vertIndex] = p.color;
                    cols[vertIndex1] = p.color;
                    cols[vertIndex2] = p.color;
                    cols[vertIndex3] = p.color;
                }

                vertIndex = vertIndex +4;
                vertIndex1 = vertIndex1 +4;
                vertIndex2 = vertIndex2 +4;
                vertIndex3 = vertIndex3 +4;
            }

            // Tells the render layer that its vertex data changed.
            _renderLayer.HandleVertsChange();
        }
    }

    public int maxParticleCount
    {
        get { return _maxParticleCount; }
    }

    public int availableParticleCount
    {
        get { return _availableParticleCount; }
    }
}
