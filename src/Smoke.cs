/*
 * Animates exhaust puffs from a fixed pool of Snippet particles and draws every pool slot as one
 * quad of a single facet node, so the mesh never changes size. AddSmokeExhaust claims a free slot,
 * or reuses one when the pool is empty and overwriting is on, then seeds its motion, size, colour
 * and spin. On its first call it also sets the node up with that element's atlas. Update ages and
 * moves live puffs, frees expired ones and marks the mesh dirty; Redraw then rebuilds the mesh
 * through PopulateRenderLayer, baking in the node's matrix.
 */
using System;
using UnityEngine;

/// <summary>
/// Exhaust smoke, built like Confetti: one facet node drawing every puff as a quad from a fixed
/// pool. A puff leaves the exhaust along the given angle, slows, rises, grows and fades out over
/// its short life. Positions are kept in world space (gameY) and drawn at gameY + offsetY.
/// </summary>
public class Smoke: FFacetNode
{
    private const float MIN_LIFE = 0.5f;
    private const float MAX_LIFE = 0.9f;
    private const float MIN_SPEED = 20.0f;
    private const float MAX_SPEED = 40.0f;
    private const float RISE = 40.0f;   // Upward acceleration, points per second squared.
    private const float DRAG = 2.0f;    // The share of the speed lost per second.

    private int _maxParticleCount;
    private Snippet[] _particles;
    /// <summary>
    /// Free slots are stacked in entries 0 to _availableParticleCount - 1; entries at and above the
    /// count are stale references.
    /// </summary>
    private Snippet[] _availableParticles;
    private int _availableParticleCount;
    /// <summary>
    /// Used only when the pool is empty and overwriting is on: it walks down through
    /// _availableParticles and wraps from 0 to the last entry.
    /// </summary>
    private int _unavailableParticleIndex;
    private bool _hasInited;
    /// <summary>
    /// Raised by any particle change and by Redraw on a matrix, depth or forced change; cleared
    /// only when PopulateRenderLayer writes the mesh.
    /// </summary>
    private bool _isMeshDirty;
    /// <summary>
    /// Tints every puff.
    /// </summary>
    public Color color = Color.white;
    public bool shouldNewParticlesOverwriteExistingParticles = true;

    public Smoke(int maxParticleCount)
    {
        _maxParticleCount = maxParticleCount;
        _particles = new Snippet[_maxParticleCount];
        _availableParticles = new Snippet[_maxParticleCount];
        _availableParticleCount = _maxParticleCount;
        _unavailableParticleIndex = _maxParticleCount - 1;

        for (int i = 0; i < _maxParticleCount; i++)
        {
            // Both arrays hold the same Snippet objects. _particles fixes each slot's draw order
            // for good, while _availableParticles is reordered as slots are claimed and freed.
            // Each slot starts with timeRemaining 0, so it counts as free and draws hidden.
            _particles[i] = _availableParticles[i] = new Snippet();
        }
    }

    /// <summary>
    /// Adds a puff at (x, y), y in world space, leaving along angle (radians, 0 = right, pi/2 = up).
    /// When the pool is empty the puff is dropped, or replaces a live one if
    /// shouldNewParticlesOverwriteExistingParticles is set.
    /// </summary>
    public void AddSmokeExhaust(float x, float y, float angle, FAtlasElement element, Color startColor)
    {
        if (_hasInited)
        {
            // The node was set up with the first element's atlas, so an element from any other
            // atlas is refused.
            if (element.atlas != _atlas)
            {
                throw new FutileException("All elements added to a particle system must be from the same atlas");
            }
        }
        else
        {
            _hasInited = true;
            Init(FFacetType.Quad, element.atlas, _maxParticleCount);
            if (this.stage != null) { this.stage.HandleFacetsChanged(); }
        }

        Snippet p;

        if (_availableParticleCount == 0)
        {
            if (shouldNewParticlesOverwriteExistingParticles)
            {
                // Takes the entry at _unavailableParticleIndex and steps the index down without
                // touching the free count; that snippet is re-seeded below, whatever it held.
                p = _availableParticles[_unavailableParticleIndex--];
                if (_unavailableParticleIndex < 0) _unavailableParticleIndex = _maxParticleCount - 1;
            }
            else
            {
                return;
            }
        }
        else
        {
            // Pops the top of the free stack: with 3 free, the count drops to 2 and entry 2 is
            // used.
            _availableParticleCount--;
            p = _availableParticles[_availableParticleCount];
        }

        float speed = NMRandom.Range(MIN_SPEED, MAX_SPEED);
        p.velocity = new Vector2(Mathf.Cos(angle) * speed, Mathf.Sin(angle) * speed);
        p.x = x;
        p.baseX = x;
        p.gameY = y;
        p.y = y;
        p.delay = 0.0f;
        p.lifetime = NMRandom.Range(MIN_LIFE, MAX_LIFE);
        p.timeRemaining = p.lifetime;
        // Start scale is 0.3 to 0.5 and end scale 1.0 to 1.5, so a puff ends two to five times its
        // start size.
        p.scaleStart = NMRandom.Range(0.3f, 0.5f);
        p.scaleEnd = NMRandom.Range(1.0f, 1.5f);
        p.scaleX = p.scaleStart;
        p.scaleY = p.scaleStart;
        p.colorStart = startColor;
        p.colorProgress = 0.0f;
        p.alpha = 1.0f;
        p.color = MakeColor(startColor, 1.0f);

        // Corners sit around the puff's centre at half the element's untrimmed size: a 16 by 16
        // element gives corners at plus or minus 8.
        p.elementHalfWidth = element.sourceSize.x * 0.5f;
        p.elementHalfHeight = element.sourceSize.y * 0.5f;
        p.uvTopLeft = element.uvTopLeft;
        p.uvTopRight = element.uvTopRight;
        p.uvBottomRight = element.uvBottomRight;
        p.uvBottomLeft = element.uvBottomLeft;
        p.initialTopLeft = new Vector2(-p.elementHalfWidth, p.elementHalfHeight);
        p.initialTopRight = new Vector2(p.elementHalfWidth, p.elementHalfHeight);
        p.initialBottomRight = new Vector2(p.elementHalfWidth, -p.elementHalfHeight);
        p.initialBottomLeft = new Vector2(-p.elementHalfWidth, -p.elementHalfHeight);

        p.rotation = NMRandom.Range(0.0f, Mathf.PI * 2.0f);
        p.rotationDeltaPerSecond = NMRandom.Range(-2.0f, 2.0f);
        p.doesNeedRotationUpdates = true;
        RotateCorners(p);

        _isMeshDirty = true;
    }

    /// <summary>
    /// time is the frame's length in seconds; offsetY is added to each live puff's world height to
    /// give its drawn y. The change shows after the next Redraw.
    /// </summary>
    public void Update(float time, float offsetY)
    {
        for (int i = 0; i < _maxParticleCount; ++i)
        {
            Snippet p = _particles[i];

            if (p.timeRemaining <= 0)
            {
                continue;
            }

            // A puff whose life ends within this frame is freed at once instead of being drawn in
            // its last state; setting it to 0 makes PopulateRenderLayer hide its quad.
            if (p.timeRemaining <= time)
            {
                _availableParticles[_availableParticleCount] = p;
                _availableParticleCount++;
                p.timeRemaining = 0.0f;
                continue;
            }

            p.timeRemaining -= time;

            // 0 when the puff leaves the exhaust, 1 at the end of its life.
            float progress = 1.0f - p.timeRemaining / p.lifetime;

            // At 60 fps the factor is 1 - 2/60, about 0.967 per frame; the clamp holds it at 0 for
            // frames over half a second, so velocity never flips sign. RISE then adds about 0.67
            // to the upward speed.
            float drag = Mathf.Clamp01(1.0f - DRAG * time);
            p.velocity.x *= drag;
            p.velocity.y = p.velocity.y * drag + RISE * time;

            p.baseX += p.velocity.x * time;
            p.x = p.baseX;
            p.gameY += p.velocity.y * time;
            p.y = p.gameY + offsetY;

            float scale = NMMath.Lerp(p.scaleStart, p.scaleEnd, NMMath.EaseOutCubic(progress));
            p.scaleX = scale;
            p.scaleY = scale;

            // Alpha falls slowly at first and fast at the end: progress 0.5 gives 0.75, progress
            // 0.9 gives 0.19.
            p.alpha = 1.0f - progress * progress;
            p.colorProgress = progress;
            p.color = MakeColor(p.colorStart, p.alpha);

            if (p.doesNeedRotationUpdates)
            {
                p.rotation += p.rotationDeltaPerSecond * time;
                RotateCorners(p);
            }
        }

        _isMeshDirty = true;
    }

    /// <summary>
    /// Multiplies the puff colour by the node's tint channel by channel and scales alpha: a white
    /// puff with tint alpha 0.5 and fade 0.75 gets alpha 0.375.
    /// </summary>
    private Color MakeColor(Color puffColor, float alpha)
    {
        return new Color(puffColor.r * color.r, puffColor.g * color.g, puffColor.b * color.b,
                         puffColor.a * color.a * alpha);
    }

    /// <summary>
    /// Rotates the unscaled corners about the puff's centre; PopulateRenderLayer applies scale and
    /// position later. For example, corner (-8, 8) at pi/2 becomes (-8, -8).
    /// </summary>
    private static void RotateCorners(Snippet p)
    {
        float sin = (float)Math.Sin(p.rotation);
        float cos = (float)Math.Cos(p.rotation);

        p.resultTopLeftX = p.initialTopLeft.x * cos - p.initialTopLeft.y * sin;
        p.resultTopLeftY = p.initialTopLeft.x * sin + p.initialTopLeft.y * cos;
        p.resultTopRightX = p.initialTopRight.x * cos - p.initialTopRight.y * sin;
        p.resultTopRightY = p.initialTopRight.x * sin + p.initialTopRight.y * cos;
        p.resultBottomRightX = p.initialBottomRight.x * cos - p.initialBottomRight.y * sin;
        p.resultBottomRightY = p.initialBottomRight.x * sin + p.initialBottomRight.y * cos;
        p.resultBottomLeftX = p.initialBottomLeft.x * cos - p.initialBottomLeft.y * sin;
        p.resultBottomLeftY = p.initialBottomLeft.x * sin + p.initialBottomLeft.y * cos;
    }

    public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        // Read before UpdateDepthMatrixAlpha runs, so a matrix change pending before this call
        // still forces a mesh rebuild.
        bool isMatrixDirty = _isMatrixDirty;

        UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);

        if (shouldUpdateDepth)
        {
            UpdateFacets();
        }

        // Vertices are baked with _concatenatedMatrix and placed from _firstFacetIndex, so a
        // matrix, depth or forced change makes every quad stale.
        if (isMatrixDirty || shouldForceDirty || shouldUpdateDepth)
        {
            _isMeshDirty = true;
        }

        if (_isMeshDirty)
        {
            PopulateRenderLayer();
        }
    }

    public override void PopulateRenderLayer()
    {
        // Writes nothing until the node is on a stage and owns facets (-1 means none yet); the
        // dirty flag then stays set, so a later redraw tries again.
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

            // Four vertices per quad: slot i writes vertices (_firstFacetIndex + i) * 4 through
            // that index plus 3, one quad per slot, live or not.
            int vertIndex = _firstFacetIndex * 4;

            for (int i = 0; i < _maxParticleCount; i++)
            {
                Snippet p = _particles[i];

                if (p.timeRemaining <= 0.0f)
                {
                    // A free slot collapses to one far-off point and draws nothing.
                    for (int v = 0; v < 4; v++)
                    {
                        verts[vertIndex + v].Set(50.0f, 0.0f, 1000000.0f);
                    }
                }
                else
                {
                    // Each corner is the rotated corner scaled about the puff's position, then
                    // mapped by the node's affine matrix: x' = a*sx + c*sy + tx, y' = b*sx + d*sy
                    // + ty.
                    float sx = p.x + p.resultTopLeftX * p.scaleX;
                    float sy = p.y + p.resultTopLeftY * p.scaleY;
                    verts[vertIndex] = new Vector3(sx * ma + sy * mc + mtx, sx * mb + sy * md + mty, _meshZ);

                    sx = p.x + p.resultTopRightX * p.scaleX;
                    sy = p.y + p.resultTopRightY * p.scaleY;
                    verts[vertIndex + 1] = new Vector3(sx * ma + sy * mc + mtx, sx * mb + sy * md + mty, _meshZ);

                    sx = p.x + p.resultBottomRightX * p.scaleX;
                    sy = p.y + p.resultBottomRightY * p.scaleY;
                    verts[vertIndex + 2] = new Vector3(sx * ma + sy * mc + mtx, sx * mb + sy * md + mty, _meshZ);

                    sx = p.x + p.resultBottomLeftX * p.scaleX;
                    sy = p.y + p.resultBottomLeftY * p.scaleY;
                    verts[vertIndex + 3] = new Vector3(sx * ma + sy * mc + mtx, sx * mb + sy * md + mty, _meshZ);

                    uvs[vertIndex] = p.uvTopLeft;
                    uvs[vertIndex + 1] = p.uvTopRight;
                    uvs[vertIndex + 2] = p.uvBottomRight;
                    uvs[vertIndex + 3] = p.uvBottomLeft;

                    cols[vertIndex] = p.color;
                    cols[vertIndex + 1] = p.color;
                    cols[vertIndex + 2] = p.color;
                    cols[vertIndex + 3] = p.color;
                }

                vertIndex += 4;
            }

            _renderLayer.HandleVertsChange();
        }
    }
}
