/*
 * Draws one atlas element repeated over a tilesX by tilesY grid as a single FSprite with one quad
 * facet per tile. UpdateLocalVertices computes four local corners per tile into _gridVertices.
 * PopulateRenderLayer writes each tile's color, transformed corners and the element's full UV
 * rectangle into the render layer at the sprite's facet range. Tile counts are fixed at
 * construction; Refresh marks the mesh dirty to force repopulation.
 */
using UnityEngine;

public class TiledSprite : FSprite {
	private Vector2[] _gridVertices;
	private int _nrOfVertices;
	private int _tilesX;
	private int _tilesY;

	public TiledSprite(string elementName, int tilesX, int tilesY){

		_tilesX = tilesX;
		_tilesY = tilesY;

		// One facet per tile, so tilesX * tilesY quads are reserved.
		int tiles = tilesX * tilesY;

		Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(elementName), tiles);
		_nrOfVertices = tilesX * tilesY * 4;
		_gridVertices = new Vector2[_nrOfVertices];
		// Marks alpha dirty so the vertex color is computed before first render.
		_isAlphaDirty = true;
		UpdateLocalVertices();
	}

	public void Refresh(){
		_isMeshDirty = true;
	}

	public override void UpdateLocalVertices ()
	{
		// The guard covers calls made before the constructor allocates the array; the constructor
		// calls this again once it exists.
		if (_gridVertices != null) {
			// Example: a 32 by 32 element in 3 by 2 tiles with anchors 0.5 gives 96 by 64, origin
			// at (-48, -32), and tiles 32 by 32.
			float width = element.sourceSize.x * _tilesX;
			float height = element.sourceSize.y * _tilesY;
			float xPos = -_anchorX * width;
			float yPos = -_anchorY * height;
			float tileWidth = width / _tilesX;
			float tileHeight = height / _tilesY;

			for (int yTile=0; yTile < _tilesY; yTile++)
			{
				for (int xTile=0; xTile < _tilesX; xTile++)
				{
					// Row-major index. Tile (1, 0) in the example gets corner 0 at (-16, 0) and
					// corner 2 at (16, -32).
					int tileIndex = yTile * _tilesX + xTile;

					int vertexIndex0 = tileIndex * 4;
					int vertexIndex1 = tileIndex * 4 + 1;
					int vertexIndex2 = tileIndex * 4 + 2;
					int vertexIndex3 = tileIndex * 4 + 3;


					// Corners go top-left, top-right, bottom-right, bottom-left with y up,
					// matching the UV order below.
					_gridVertices[vertexIndex0].x = xPos + tileWidth * xTile;
					_gridVertices[vertexIndex0].y = yPos + tileHeight * yTile + tileHeight;

					_gridVertices[vertexIndex1].x = xPos + tileWidth * xTile + tileWidth;
					_gridVertices[vertexIndex1].y = yPos + tileHeight * yTile + tileHeight;

					_gridVertices[vertexIndex2].x = xPos + tileWidth * xTile + tileWidth;
					_gridVertices[vertexIndex2].y = yPos + tileHeight * yTile;

					_gridVertices[vertexIndex3].x = xPos + tileWidth * xTile;
					_gridVertices[vertexIndex3].y = yPos + tileHeight * yTile;
				}
			}
		}



		base.UpdateLocalVertices ();
	}

	public override void PopulateRenderLayer ()
	{
		// Skipped until the sprite is on stage and has been given a facet range.
		if(_isOnStage && _firstFacetIndex != -1) {
			
			_isMeshDirty = false;
			// Tile t occupies the four consecutive vertices starting at (_firstFacetIndex + t) *
			// 4.
			int vertexInd0 = _firstFacetIndex * 4;
			Color[] colorArray = _renderLayer.colors;
			for (int yTile=0; yTile < _tilesY; yTile++)
			{
				for (int xTile=0; xTile < _tilesX; xTile++)
				{
					int tileIndex = yTile * _tilesX + xTile;
					int newVertexInd0 = vertexInd0 + tileIndex * 4;
					int newVertexInd1 = vertexInd0 + tileIndex * 4 + 1;
					int newVertexInd2 = vertexInd0 + tileIndex * 4 + 2;
					int newVertexInd3 = vertexInd0 + tileIndex * 4 + 3;
					// Every vertex gets the same alpha-applied color.
					colorArray[newVertexInd0] = _alphaColor;
					colorArray[newVertexInd1] = _alphaColor;
					colorArray[newVertexInd2] = _alphaColor;
					colorArray[newVertexInd3] = _alphaColor;
				}
			}
			Vector3[] vertices = _renderLayer.vertices;
			
			for (int yTile=0; yTile < _tilesY; yTile++)
			{
				for (int xTile=0; xTile < _tilesX; xTile++)
				{
					int tileIndex = yTile * _tilesX + xTile;

					int newVertexInd0 = vertexInd0 + tileIndex * 4;
					int newVertexInd1 = vertexInd0 + tileIndex * 4 + 1;
					int newVertexInd2 = vertexInd0 + tileIndex * 4 + 2;
					int newVertexInd3 = vertexInd0 + tileIndex * 4 + 3;


					// Subtracting vertexInd0 maps back to the tile's slot in _gridVertices before
					// transforming into layer space.
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[newVertexInd0], _gridVertices[newVertexInd0 - vertexInd0], 0);
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[newVertexInd1], _gridVertices[newVertexInd1 - vertexInd0], 0);
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[newVertexInd2], _gridVertices[newVertexInd2 - vertexInd0], 0);
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[newVertexInd3], _gridVertices[newVertexInd3 - vertexInd0], 0);
				}
			}
			

			Vector2[] uvs = _renderLayer.uvs;

			for (int yTile=0; yTile < _tilesY; yTile++)
			{
				for (int xTile=0; xTile < _tilesX; xTile++)
				{
					int tileIndex = yTile * _tilesX + xTile;

					int newVertexInd0 = vertexInd0 + tileIndex * 4;
					int newVertexInd1 = vertexInd0 + tileIndex * 4 + 1;
					int newVertexInd2 = vertexInd0 + tileIndex * 4 + 2;
					int newVertexInd3 = vertexInd0 + tileIndex * 4 + 3;

					// Each tile uses the full element UVs, so the image repeats once per tile
					// instead of stretching.
					uvs[newVertexInd0] = _element.uvTopLeft;
					uvs[newVertexInd1] = _element.uvTopRight;
					uvs[newVertexInd2] = _element.uvBottomRight;
					uvs[newVertexInd3] = _element.uvBottomLeft;
				}
			}

			_renderLayer.HandleVertsChange();
		}
	
	}

	/// <summary>
	/// Read-only; the grid size cannot change after construction.
	/// </summary>
	public virtual int tilesX {
		get { return _tilesX;}
	}

	public virtual int tilesY {
		get {return _tilesY;}
	}
}
