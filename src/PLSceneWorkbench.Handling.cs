/*
 * Runs the assembly workbench's per-part handling: recursive bounds, chained collision pushing,
 * link and colour fade animations, camera zoom, and the rules for which assembly points may be
 * assembled next under their order numbers. Most methods share state through the selected parts
 * content (p_content.p_selectedParts): its listAssemble, listAvailableAssemble, assembledListPart
 * and handling fields. SetLever calls CheckEnableAssemble and, when that succeeds,
 * MakeListAvailableAssemble. The handling animation needs SetHandlingAssembleFactor first, because
 * it fills handlingPart, handlingSrc and handlingDst and resets p_levelRatio.
 * UpdateHandlingAssembleFactor then moves the two parts between those poses.
 */
using UnityEngine;
using UnityScript.Lang;

/**
 * 作業台シーンのクラス
 */
public partial class PLSceneWorkbench : PLScene {

	#region 役割ごとの一部の処理
	
	/**
	 * 個別オブジェクトのバウンドの更新(再帰処理)
	 */
	public virtual Bounds UpdatePartBoundsIterative (GameObject @object, Bounds bounds)
	{
		// The passed-in bounds are extended, not replaced. An object without a renderer adds
		// nothing itself, but its children are still visited.
		Renderer renderer = @object.renderer;
		if (renderer != null) {
			bounds.Encapsulate (renderer.bounds);
		}
		Transform transform = @object.transform;
	
		//孫要素を再帰処理で探索して衝突領域に取り込む
		if (transform.childCount > 0) {
			// Depth-first. Bounds is a struct, so each child's returned value must be fed back in;
			// otherwise that child's extent would be lost.
			foreach (Transform child in transform) {
				bounds = UpdatePartBoundsIterative (child.gameObject, bounds);
			}
		}
		return bounds;
	}


	
	/**
	 * 再帰的にパーツの衝突対応を行う(衝突する場合のみチェックする)
	 * 
	 * 処理する過程で引数で渡された情報に変更を加える。
	 * tmpListPart				: まだ衝突対応していないパーツの一時的なリスト
	 * tmpListCollidePart		: 衝突対応済みのパーツの一時的なリスト
	 * tmpListBounds			: 衝突対応済みのバウンド領域
	 * tmpListTransform			: 衝突対応済みの元位置情報
	 */
	public virtual void ProcessPartCollision(PLPart part
			, UnityScript.Lang.Array tmpListPart
			, UnityScript.Lang.Array tmpListCollidePart
			, UnityScript.Lang.Array tmpListBounds
			, UnityScript.Lang.Array tmpListTransform)
	{
		int i = 0;//!< カウント用のインデックス
		Bounds partBounds;//!< パーツのバウンド
		Vector3 newTranslate;//!< パーツ移動後の位置ベクトル
		Vector3 partTranslate;//!< パーツの位置ベクトル
		Quaternion partRotation;//!< パーツの姿勢

		Vector3 delta;//!< 移動量ベクトル
		Vector3 axis;//!< rotateAroundメソッドのaxisに指定するベクトル計算用の軸

		// Callers start with all three collided lists empty. The first call moves the part itself.
		// Later calls are recursive steps whose moved part is the last entry pushed.
		if(tmpListCollidePart.length == 0)
		{//初回だけ処理する

			//初期化1: 移動前の位置と姿勢を記憶して部品を移動させる
			partTranslate = part.@object.transform.position;
			partRotation = part.@object.transform.rotation;
			// The position is read again after this call, so delta is whatever movement MovePart
			// applied.
			MovePart(part, false);
			
			//初期化2: レンダラーを持つ部品ならそのバウンドを、持たない部品ならpart.boundsを取得する
			if(part.@object.renderer)
			{
				// Read after the move, so the overlap tests below use the moved part's extent.
				partBounds = part.@object.renderer.bounds;
			}
			else
			{
				partBounds = part.bounds;
			}
			//初期化3: 移動後の部品の位置と移動量を求めておく
			newTranslate = part.@object.transform.position;
			delta = newTranslate - partTranslate;
			
			//一時情報を設定
			tmpListCollidePart.Push(part);
			tmpListBounds.Push(partBounds);
			// The three collided lists stay parallel: index k in each describes the same part.
			tmpListTransform.Push(new PLObjRef(partTranslate, partRotation));
		}
		else
		{//初回以降は一時情報を取得する
			//一時情報から取得
			PLObjRef ref_partTranslate = ((tmpListTransform[tmpListTransform.length-1]) as PLObjRef);//!< 移動前のパーツの位置情報
			partTranslate = ref_partTranslate.translate;
			partRotation = ref_partTranslate.rotate;
			// Indexed with tmpListTransform's length, which relies on the lists staying parallel.
			partBounds = (Bounds)tmpListBounds[tmpListTransform.length-1];//移動前の衝突領域
			newTranslate = part.@object.transform.position;//!< 移動後の部品の中心位置
			// The previous step only shifts position and rotates around the part's own centre, so
			// delta is exactly that shift.
			delta = newTranslate - partTranslate;//移動量ベクトル
		}
		
		//衝突対応していないパーツが無ければ処理終了する
		if(tmpListPart.length == 0)
		{
			// Returns only after the first-call bookkeeping, so the moved part is still recorded
			// even with nothing left to test.
			return;
		}
		
		//移動させない部品を対象に移動させる部品が衝突する部分を探す。
		float minDistance = 10000;//!< パーツ間距離の最小値
		Bounds collideBounds = new Bounds();//!< 衝突したバウンド
		int collideIndex = -1;//!< minDistanceのパーツのtmpListPartインデックス
		Vector3 translate0 = Vector3.zero;//!< 衝突検出した対象の部品の位置ベクトル
		
		for(i=0; i < tmpListPart.length; i++)
		{
			//衝突検出(バウンドが重なり合うものが衝突箇所)
			PLPart object0 = ((tmpListPart[i]) as PLPart);//!< 衝突検出した対象のパーツ
			translate0 = object0.@object.transform.position;
			// Only x and y are compared, so movement is treated as lying in the XY plane.
			float dx0 = partTranslate.x - translate0.x;//x座標の差(移動前)
			float dy0 = partTranslate.y - translate0.y;//y座標の差(移動前)
			float dx1 = newTranslate.x - translate0.x;//x座標の差(移動後)
			float dy1 = newTranslate.y - translate0.y;//y座標の差(移動後)
			float distanceSq0 = dx0 * dx0 + dy0 * dy0;
			float distanceSq1 = dx1 * dx1 + dy1 * dy1;
			
			//移動によって対象の部品から遠ざかったとき
			if(distanceSq0 < distanceSq1)
			{
				continue;
			}
			
			//比較対象のバウンド
			//パーツにrendererが含まれるなら (render.bounds)を取得する
			Bounds bounds0;
			if(object0.@object.renderer)
			{
				bounds0 = object0.@object.renderer.bounds;
			}
			else
			{
				bounds0 = object0.bounds;
			}
			// Among overlapping, approached candidates the nearest after the move wins. Ties keep
			// the earlier index because of the <=.
			if(!bounds0.Intersects(partBounds) || minDistance <= distanceSq1)
			{
				continue;
			}
			minDistance = distanceSq1;
			collideBounds = bounds0;
			
			//次の処理の派生元となるパーツのインデックス
			collideIndex = i;
		}
		
		//未衝突なら処理終了する
		if(collideIndex == -1)
		{
			return;
		}
		
		//次の処理(派生)
		PLPart newPart = ((tmpListPart[collideIndex]) as PLPart);//!< 衝突したパーツ
		translate0 = newPart.@object.transform.position;
		
		// delta turned 90° counter-clockwise in XY. With the plane through the pre-move position,
		// the sign below tells which side of the movement line the hit part lies on. Example:
		// delta (1,0,0) gives normal (0,1,0), so a hit part above the line tests positive.
		Vector3 normal = new Vector3(-delta.y, delta.x, delta.z);//!< 移動量ベクトルに垂直なベクトル
		float normal_d = -(normal.x * partTranslate.x + normal.y * partTranslate.y + normal.z * partTranslate.z);//!< 平面の定数項
		
		//移動前の位置を通る平面に対して部品がどちら側にあるかで、移動方向と回転軸を決める
		if(normal.x * translate0.x + normal.y * translate0.y + normal.z * translate0.z + normal_d > 0)
		{
			// Rotates delta 45° towards that side; the 0.7 factor keeps the length near the
			// original, and z is dropped. Example: delta (1,0) becomes (0.7,0.7); in the other
			// branch it becomes (0.7,-0.7).
			delta = new Vector3 (0.7f * (delta.x - delta.y), 0.7f * (delta.y + delta.x), 0.00f);
			axis = new Vector3 (0, 0, 1);
		}
		else
		{
			delta = new Vector3 (0.7f * (delta.x + delta.y), 0.7f * (delta.y - delta.x), 0.00f);
			axis = new Vector3 (0, 0, -1);
		}
		
		//移動のためパーツの行列(Transform)を取得する
		Transform t2 = newPart.@object.transform;
		// These variables are reused to hold the hit part's pose before it is pushed, so the next
		// step can derive its own delta.
		partTranslate = t2.position;
		partRotation = t2.rotation;
		// The hit part shifts by the turned delta, so the chain of pushes fans away from the
		// original movement line.
		t2.position += delta;
		
		//タッチの移動量に応じて回転させる
		t2.RotateAround(t2.position, axis, p_touchDelta.magnitude * 0.2f);
		
		// Renderer bounds follow the transform, but part.bounds must be refreshed after the move.
		if(t2.renderer == null)
		{
			UpdatePartBounds(newPart);
		}
		tmpListCollidePart.Push(newPart);
		// These are the hit part's bounds from before the push; the next call uses them as
		// partBounds.
		tmpListBounds.Push(collideBounds);
		tmpListTransform.Push(new PLObjRef(partTranslate, partRotation));
		
		// Removing the hit part means each part is pushed at most once, so the recursion ends
		// within tmpListPart's length.
		tmpListPart.RemoveAt(collideIndex);
		
		//再帰的に衝突対応処理を実行
		ProcessPartCollision(newPart, tmpListPart, tmpListCollidePart, tmpListBounds, tmpListTransform);
	}




	/**
	 * 指定オブジェクトの接続点の可視状態を設定する
	 */
	public virtual float VisibleAttachScreenPoint(PLPart part, bool isVisible)
	{
		// Returns the total animation time so a caller can wait for it; 0 means nothing was
		// animated.
		if(part == null || part.@object == null)
		{
			return 0;
		}
		// Start delay for link animations, growing 0.06 per animated link. Example: three animated
		// links start at 0.05, 0.11 and 0.17, and 0.23 is returned.
		float time = 0.05f;
		
		//パーツ本体の色を設定する
		GameObject obj = part.@object;
		Color color = PLRunner.COLOR_COMMON;
		Color specularColor = PLRunner.SPECULAR_COMMON;
		PL_ANIPARAM param = PL_ANIPARAM.SRCBEGIN
						  | PL_ANIPARAM.COLORONLYSELF;
		if(isVisible)
		{
			// Two calls per colour change: one for the main colour and one with the SPECULAR flag
			// for the specular colour.
			p_mainFrm.StartAnimationObject (obj, Color.white
										, color
										, 0 
										, 0.2f 
										, PL_ANICTRLTYPE.TRIGONAL 
										, param
										); 
			p_mainFrm.StartAnimationObject (obj, Color.white
										, specularColor
										, 0 
										, 0.2f 
										, PL_ANICTRLTYPE.TRIGONAL 
										, param | PL_ANIPARAM.SPECULAR
										); 
			
			for(int i=0; i < part.links.length; i++)
			{
				PLLink link = ((part.links[i]) as PLLink);
				if(link.point1)
				{//point1を持つlinkはスキップする
					continue;
				}
				// link.type is used minus one as the index into s_colorStrong, so types start at
				// 1.
				p_mainFrm.StartAnimationObject (link.shape0
											, s_colorStrongTrans
											, s_colorStrong[link.type-1]
											, time
											, 0.1f
											, PL_ANICTRLTYPE.TRIGONAL
											, PL_ANIPARAM.NONE
											);
				time += 0.06f;//時間差をつける
			}
			
		}
		else
		{
			for(int i=0; i < part.links.length; i++)
			{
				PLLink link = ((part.links[i]) as PLLink);
				if(link.point1)
				{//point1を持つlinkはスキップする
					continue;
				}
				p_mainFrm.StartAnimationObject (link.shape0
											, s_colorStrong[link.type-1]
											, s_colorStrongTrans
											, time
											, 0.1f
											, PL_ANICTRLTYPE.TRIGONAL
											, PL_ANIPARAM.SRCBEGIN
											);
				time += 0.06f;//時間差をつける
			}
			// The hide path dims the body to the disabled factors. It starts at time/2, part way
			// through the staggered link fades.
			color = PLRunner.COLOR_DISABLEDFACTOR;
			specularColor = PLRunner.SPECULAR_DISABLEDFACTOR;
			
			//パーツ本体の色を設定する
			p_mainFrm.StartAnimationObject (obj, Color.white
										, color
										, time / 2 
										, 0.2f 
										, PL_ANICTRLTYPE.TRIGONAL 
										, param
										); 
			p_mainFrm.StartAnimationObject (obj, Color.white
										, specularColor
										, time / 2 
										, 0.2f 
										, PL_ANICTRLTYPE.TRIGONAL 
										, param | PL_ANIPARAM.SPECULAR
										); 
		}
		
		//アニメーション時間を返す
		return time;
	}

	
	/**
	 * カメラの移動
	 */
	public virtual System.Collections.IEnumerator ZoomCamera(float zoomAdd)
	{
		// Coroutine. A zoomAdd of 0 animates back to the default slot position and
		// s_camOrthoSizeMax. Any other value subtracts from the orthographic size at once, so
		// positive values zoom in. Example: size 5 with zoomAdd 1 becomes 4.
		Camera camRunner = p_mainFrm.p_camRunner;
		Camera camBillboard = p_mainFrm.p_camBillboard;
		bool zoom_b = false;
		if(zoomAdd == 0)
		{		 //-アニメーション指定-------------------------------
			// When the size is already at the maximum nothing animates, zoom_b stays false, and
			// ResizeLink is skipped.
			if(camRunner.orthographicSize != s_camOrthoSizeMax)
			{
				PLObjRef srcFactor = new PLObjRef(camRunner.transform.position, Quaternion.identity, Vector3.one * camRunner.orthographicSize);
				PLObjRef dstFactor = new PLObjRef(p_camPosSlotDefault, Quaternion.identity, Vector3.one * s_camOrthoSizeMax);
				// 0.1 s delay plus 0.2 s animation; the 0.4 s wait below covers both.
				p_mainFrm.StartAnimationObject (camRunner
											, srcFactor
											, dstFactor
											, 0.1f 
											, 0.2f 
											, PL_ANICTRLTYPE.TRIGONAL 
											, PL_ANIPARAM.COLORONLYSELF 
											); 
				p_mainFrm.StartAnimationObject (camBillboard
											, camBillboard.orthographicSize
											, s_camOrthoSizeMax
											, 0.1f 
											, 0.2f 
											, PL_ANICTRLTYPE.TRIGONAL 
											, PL_ANIPARAM.NONE 
											); 
		//---------------------------------------------------
				//アニメーションの終了を待つ
				yield return new WaitForSeconds(0.4f);
				zoom_b = true;
			}
		}
		else
		{
			float orthoSize = camRunner.orthographicSize - zoomAdd;
			// A step that would leave [s_camOrthoSizeMin, s_camOrthoSizeMaxRunner] is ignored as a
			// whole rather than clamped.
			if(orthoSize >= s_camOrthoSizeMin && orthoSize <= s_camOrthoSizeMaxRunner)
			{
				if(zoomAdd > 0)
				{//ズームアップ
					camRunner.orthographicSize = orthoSize;
					camBillboard.orthographicSize = orthoSize;
				}
				else
				{//ズームダウン
					camRunner.orthographicSize = orthoSize;
					camBillboard.orthographicSize = orthoSize;
				}
				zoom_b = true;
			}
		}
		// Links are resized only when the size actually changed. In slot view the size is also
		// kept for restoring.
		if(zoom_b == true)
		{
			//リンクのサイズを変更
			ResizeLink();
			//スロット状態なら復元用に変数に保持する
			if((p_status & PL_WORKBENCHSTATUS.VIEWSLOT) != 0)
			{
				saveCamOrthoSize = camRunner.orthographicSize;
			}
		}
	}






	/**
	 *  係留点の組み立て可否判定関数
	 */
	public virtual bool CheckEnableAssemble()
	{
		//スロットが未選択のときfalse
		if(p_content.p_selectedSlot == null)
		{
			return false;
		}
		PLParts parts = p_content.p_selectedParts;
		if(parts == null)
		{
			return false;
		}

		//リンクする順番のパーツ配列
		Array listAssemble = parts.listAssemble;
		
		//順序0で未接続かつ未完成の係留点があれば組み立て可能
		int numAssemble = listAssemble.length;
		// Order 0 points follow no sequence: any one with no link that is not complete is enough.
		for(int i=0; i<numAssemble; i++)
		{
			PLAssemble assemble = ((listAssemble[i]) as PLAssemble);
			if(assemble.order == 0 && assemble.countOfLink == 0 && !assemble.complete)
			{
				return true;
			}
		}
		
		// Otherwise only the first incomplete point of order above 0 in list position counts, not
		// necessarily the lowest order.
		int incompleteIndex = FindFirstIncompleteIndex(listAssemble);
		if(incompleteIndex == -1)
		{
			return false;
		}
		int order = ((listAssemble[incompleteIndex]) as PLAssemble).order;
		
		return CheckSequencedAssemble(parts, order);
	}


	/**
	 * 組み立て済みリンク配列が完成済みであるかを返す
	 * @param	order		完成確認を行う順序
	 * @return	true		完成済み
	 * @return	false		未完成
	 */
	public virtual bool IsAssembleComplete(int order)
	{
		// Assumes a selected parts content exists. It checks the links' complete flags, not
		// assemble.complete, and returns true when no point has that order.
		PLParts parts = p_content.p_selectedParts;
		Array listAssemble = parts.listAssemble;
		
		for(int i=0; i<listAssemble.length; i++)
		{
			PLAssemble assemble = ((listAssemble[i]) as PLAssemble);
			if(assemble.order != order)
			{
				continue;
			}

			Array listLink = assemble.listLink;
			for(int j=0; j<listLink.length; j++)
			{
				PLLink link = ((listLink[j]) as PLLink);
				if(!link.complete)
				{
					return false;
				}
			}
		}
		return true;
	}


	/**
	 * 組み立て穴パーツ配列の作成
	 */
	public virtual void MakeListAvailableAssemble(PLParts parts)
	{
		Array listAssemble = parts.listAssemble;
		
		//古い配列を破棄
		if(parts.listAvailableAssemble != null)
		{
			// The old array is emptied before it is replaced, so any holder of the old reference
			// sees it empty.
			parts.listAvailableAssemble.Clear();
		}
		
		//配列作成
		parts.listAvailableAssemble = new Array();
		Array listDst = parts.listAvailableAssemble;
		int maxLength = listAssemble.length;
		
		//順序0で未接続かつ未完成の係留点を組み立て可能とする
		for(int i=0; i<maxLength; i++)
		{
			PLAssemble assemble = ((listAssemble[i]) as PLAssemble); 
			if(assemble.order == 0 && assemble.countOfLink == 0 && !assemble.complete)
			{
				listDst.Push(assemble);
			}
		}
		
		//パーツを組み立てる順番の最初から、組み立てていく順に、組み立て可能なパーツを、
		//組み立て可能なパーツ配列に追加していく。
		int incompleteId = FindFirstIncompleteIndex(listAssemble);
		if(incompleteId > -1)
		{
			PLAssemble incompleteAssemble = (listAssemble[incompleteId] as PLAssemble);
			int iniialOrder = incompleteAssemble.order;
			
			//未完成の最初の手順から順番に
			int maxOrder = parts.maximumAssembleOrder;
			// Walks from the first incomplete order up to maximumAssembleOrder inclusive. It stops
			// at the first order that has no connection, no available point, or points still
			// linked.
			for(int i=iniialOrder; i < maxOrder+1; i++)
			{
				//手順を守れないなら処理しない
				if(CheckSequencedAssemble(parts, i) == false)
				{
					break;
				}
				//指定した手順のうち、組付可能な項目の配列範囲を決める
				//	範囲が無ければ終了
				incompleteId = FindFirstAvailableInOrder(listAssemble, i);
				if(incompleteId == -1)
				{
					break;
				}
				int lastId = FindLastAvailableInOrder(listAssemble, i);
				
				//範囲内の各手順について、組付け可能なワークなら、組付け可能な配列に登録する
				int registCount = 0;//!< 組付け可能なワークとして登録した個数
				for(int j=incompleteId; j<=lastId; j++)
				{
					PLAssemble assemble = (listAssemble[j] as PLAssemble);
					
					//リンクが張っていなくてまだ完了していないなら、組付け可能な配列に登録する
					if(assemble.countOfLink == 0 && !assemble.complete)
					{
						listDst.Push(listAssemble[j]);
						registCount++;
					}
				}
				
				//登録数が未完成の係留点数より少ない場合は、それ以上は処理しない
				int numIncomplete = GetCountOrderIncomplete(listAssemble, i);
				if(registCount < numIncomplete)
				{
					break;
				}
			}
		}
		
		//組み立て可能な穴の、リンクの正答を設定する
		for(int i=0; i < listDst.length; i++)
		{
			PLAssemble assemble = ((listDst[i]) as PLAssemble);
			
			//穴に関するリンクの正答を設定する
			assemble.correct = IsLinkingCorrect(assemble.listLink);
		}
	}
	
	/**
	 * 部品を組み立てれば手順順番を守れるかをチェック
	 * @param	parts				部品コンテンツ
	 * @param	order				組付手順
	 * @return	true				守れる
	 * @return	false				守れない
	 */
	public virtual bool CheckSequencedAssemble(PLParts parts, int order)
	{
	    //----------------------------------------------------------------------------
		//変数定義
		Array listPart = parts.assembledListPart;//組み上げまで終了したパーツ
		// May be null or still being built by MakeListAvailableAssemble.
		Array listDst = parts.listAvailableAssemble;//組み付け可能な組付穴配列
	    
		//比較対象となる組付穴配列の作成(指定した順序の未接続かつ未完成の組付穴)
		Array listPartAssemble = new Array();
		Array listAssemble = parts.listAssemble;//このコンテンツにある係留点一式
		for(int i=0; i<listAssemble.length; i++)
		{
			PLAssemble assemble = ((listAssemble[i]) as PLAssemble); 
			if(assemble.order == order && assemble.countOfLink == 0 && !assemble.complete)
			{
				listPartAssemble.Push(assemble);
			}
		}
		
		//組み上げたパーツも組付け可能な組付穴配列も無い
		if(listPart.length == 0 && (listDst == null || listDst.length == 0))
		{
			return (listPartAssemble.length > 0);
		}
		
		//比較対象となる組付穴配列と比較し、組付けパーツに接続しているなら可能(部品配置後)
		for(int i=0; i < listPart.length; i++)
		{
			PLPart part = ((listPart[i]) as PLPart);
			for(int j=0; j<listPartAssemble.length; j++)
			{
				PLAssemble assembleDest = ((listPartAssemble[j]) as PLAssemble); 
				PLPart partDest0 = assembleDest.factor0;
				PLPart partDest1 = assembleDest.factor1;
				if(part == partDest0 || part == partDest1)
				{
					return true;
				}
			}
		}
		//比較対象となる組付穴配列と比較し、組付穴配列に接続しているなら可能(組付後)
		for(int i=0; i < listDst.length; i++)
		{
			PLAssemble assemble = ((listDst[i]) as PLAssemble);
			PLPart part0 = assemble.factor0;
			PLPart part1 = assemble.factor1;
			for(int j=0; j<listPartAssemble.length; j++)
			{
				PLAssemble assembleDest = ((listPartAssemble[j]) as PLAssemble); 
				PLPart partDest0 = assembleDest.factor0;
				PLPart partDest1 = assembleDest.factor1;
				if(part0 == partDest0 || part0 == partDest1 || part1 == partDest0 || part1 == partDest1)
				{
					return true;
				}
			}
		}
		
		//接続していないなら不可能
		return false;
	}

	/**
	 * 特定の順序において、未完成の係留点個数を返す
	 */
	public virtual int GetCountOrderIncomplete(Array listAssemble, int order)
	{
		// Unlike the availability checks, this count ignores countOfLink.
		int count = 0;
		for(int i=0; i<listAssemble.length; i++)
		{
			PLAssemble assemble = ((listAssemble[i]) as PLAssemble);
			if(assemble.order == order && !assemble.complete)
			{
				count++;
			}
		}
		return count;
	}

	/**
	 * 組み付け中の取り回しを特定すべきパーツと取り回しの位置情報を設定する
	 */
	public virtual void SetHandlingAssembleFactor()
	{
		//パーツコンテンツを取得する
		PLParts parts = p_mainFrm.p_content.p_selectedParts;
		
		//基準となるリンクを取得する
		Array listAvailableAssemble = parts.listAvailableAssemble;
		// Only a null list stops here. The first available point and its first incomplete link
		// drive the handling.
		if(listAvailableAssemble == null)
		{//組付け可能な係留点が無い
			return;
		}
		PLAssemble assemble = ((listAvailableAssemble[0]) as PLAssemble);
		Array listLink = assemble.listLink;
		PLLink link = null;
		for(int i=0; i<listLink.length; i++)
		{
			PLLink link2 = ((assemble.listLink[i]) as PLLink);
			if(link2.complete == false)
			{
				link = link2;
				break;
			}
		}
		
		//ハンドリングに対象となるパーツ
		GameObject point0 = link.point0;
		GameObject point1 = link.point1;
		// Both connection points are resolved through FindPartByPoint0.
		PLPart handlingPart0 = FindPartByPoint0(point0);
		PLPart handlingPart1 = FindPartByPoint0(point1);
		
		//取り回し処理の開始時の値を設定
		Transform packingPartTransform0 = handlingPart0.@object.transform;
		Transform packingPartTransform1 = handlingPart1.@object.transform;
		parts.handlingPart0 = handlingPart0;
		parts.handlingPart1 = handlingPart1;
		// Start poses are captured now; UpdateHandlingAssembleFactor interpolates from them.
		parts.handlingSrc0  = new PLObjRef(packingPartTransform0.position, packingPartTransform0.rotation);
		parts.handlingSrc1  = new PLObjRef(packingPartTransform1.position, packingPartTransform1.rotation);
		
		//取り回し終了時の位置を設定
		parts.handlingDst0 = new PLObjRef();
		parts.handlingDst1  = new PLObjRef();
		// Fills the two fresh PLObjRef objects in place.
		GetAssembleTransform(point0, point1, parts.handlingDst0, parts.handlingDst1);

		// Restarts the easing so the next update begins at the start poses.
		p_levelRatio = 0;//アニメーション用の係数を初期化
	}
	
	/**
	 * 特定の係留点が組付けられた際に、組付け対象のパーツが移動すべき位置情報を返す
	 * @param	refDst0			組み付け時に移動させるパーツの位置情報(戻り値)
	 * @param	refDst1			組み付け時に移動させるパーツの位置情報(戻り値)
	 */
	public virtual void GetAssembleTransform(GameObject point0, GameObject point1, PLObjRef refDst0, PLObjRef refDst1)
	{
		Transform t0 = point0.transform;
		Transform t1 = point1.transform;
		
		PLPart part0 = FindPartByPoint0(point0);
		PLPart part1 = FindPartByPoint0(point1);
		
		Transform tp0 = part0.@object.transform;
		Transform tp1 = part1.@object.transform;
		
		//2つの接続点の中間の位置と姿勢から行列を作る
		Vector3 pos = Vector3.Lerp(t0.position, t1.position, 0.5f);
		Quaternion qrot = Quaternion.Lerp(t0.rotation, t1.rotation, 0.5f);
		Matrix4x4 m4x4 = Matrix4x4.TRS(pos, qrot, Vector3.one);
		
		//接続点から見たパーツの位置を中間の座標系で求める
		Vector3 pos0 = t0.InverseTransformPoint(tp0.position);
		Vector3 pos1 = t1.InverseTransformPoint(tp1.position);
		Vector3 dst0 = m4x4.MultiplyPoint3x4(pos0);
		Vector3 dst1 = m4x4.MultiplyPoint3x4(pos1);
		
		//接続点の姿勢から中間の姿勢への回転をパーツの姿勢に乗じる
		Quaternion dQrot0 = qrot * Quaternion.Inverse(t0.rotation);
		Quaternion dQrot1 = qrot * Quaternion.Inverse(t1.rotation);
		Quaternion qRot0  = dQrot0 * tp0.rotation;
		Quaternion qRot1  = dQrot1 * tp1.rotation;
		
		//算出した位置情報を設定する
		refDst0.translate = dst0;
		refDst0.rotate    = qRot0;
		refDst1.translate = dst1;
		refDst1.rotate    = qRot1;
	}

	/**
	 * 組み付け中の取り回しを特定すべきパーツと取り回しの位置情報を更新する
	 * @param	ratio 更新係数		0:組付け前の位置情報~1:組付け後の位置情報
	 */
	public virtual void UpdateHandlingAssembleFactor(float _ratio)
	{
		// A ratio of 1 or more snaps straight to the target poses, ignoring p_levelRatio.
		float easing_ratio = 1;//!< イージング係数
		//イージングの発動条件(取り回しのアニメーションが完了していないとき)
		if(_ratio < 1)
		{
			//フレームレートに応じた係数を算出する
			float perBySpeed = 10.0f / p_mainFrm.p_fps;
			//指定された係数にイージングで近づける
			p_levelRatio = p_levelRatio * (1 - perBySpeed) + _ratio * perBySpeed;
			easing_ratio = p_levelRatio;
		}
		
		//取り回しが行われているパーツを取得してハンドリング用の位置情報を取得する
		PLParts parts = p_mainFrm.p_content.p_selectedParts;
		PLObjRef src0 = parts.handlingSrc0;
		PLObjRef src1 = parts.handlingSrc1;
		PLObjRef dst0 = parts.handlingDst0;
		PLObjRef dst1 = parts.handlingDst1;
		
		//更新対象となるオブジェクトを取得する
		GameObject handlingObj0 = parts.handlingPart0.@object;
		GameObject handlingObj1 = parts.handlingPart1.@object;
		Transform t0 = handlingObj0.transform;
		Transform t1 = handlingObj1.transform;
		
		//ハンドリングパーツの位置変更
		t0.position = Vector3.Lerp(src0.translate, dst0.translate, easing_ratio);
		t0.rotation = Quaternion.Lerp(src0.rotate, dst0.rotate, easing_ratio);
		t1.position = Vector3.Lerp(src1.translate, dst1.translate, easing_ratio);
		t1.rotation = Quaternion.Lerp(src1.rotate, dst1.rotate, easing_ratio);
		
		//部品に接続されたリンクオブジェクトの直線の端点の位置を更新する
		Array listPart = parts.listPart;
		// Every part's line endpoints are refreshed, not only the two moving parts, because their
		// links may reach the moved points.
		for(int i=0; i < listPart.length; i++)
		{
			PLPart part = ((listPart[i]) as PLPart);//!< リンク付けを表示するパーツ
			Array links = part.links;
			for(int j=0; j < links.length; j++)
			{
				PLLink link = ((links[j]) as PLLink);//!< 表示を制御するリンク
				GameObject shape1 = link.shape1;//!< リンクの端点側(子)のオブジェクト
				if(shape1 == null)
				{//接続点が接続していないものを飛ばす
					continue;
				}
				GameObject shape0 = link.shape0;	//!< リンクの端点側(親)のオブジェクト

				//LineRendererでラインの端点を更新する
				LineRenderer linerenderer0 = (shape0.GetComponent(typeof(LineRenderer)) as LineRenderer);
				LineRenderer linerenderer1 = (shape1.GetComponent(typeof(LineRenderer)) as LineRenderer);
				// When only the child-side renderer is enabled, the line is drawn from shape1, so
				// the endpoints are written in reverse.
				if(linerenderer0.enabled == false)
				{
					if(linerenderer1.enabled == false)
					{
						continue;
					}
					//逆向きで表示されているとき
					linerenderer1.SetPosition(0, shape1.transform.position);
					linerenderer1.SetPosition(1, shape0.transform.position);
					continue;
				}
				linerenderer0.SetPosition(0, shape0.transform.position);
				linerenderer0.SetPosition(1, shape1.transform.position);
			}
		}
		
		//更新対象となるパーツ同士の接続状態を更新する
		UpdateLink();
	}






	/**
	 * 組み付け順が未完成の最初の一覧のインデックスを検索する
	 */
	public virtual int FindFirstIncompleteIndex(Array listAssemble)
	{
		for(int i=0; i < listAssemble.length; i++)
		{
			PLAssemble assemble = ((listAssemble[i]) as PLAssemble);//!< リンク付けを表示するパーツに設定した配列の要素
			// Order 0 is excluded because those points need no sequence. The first match in list
			// position is returned.
			if(assemble.order > 0 && assemble.complete == false)
			{
				return i;
			}
		}
		return -1;
	}
	
	/**
	 * 特定の手順の最初の一覧のインデックスを検索する
	 */
	public virtual int FindFirstIndexInOrder(Array listAssemble, int inOrder)
	{
		for(int i=0; i < listAssemble.length; i++)
		{
			PLAssemble assemble = ((listAssemble[i]) as PLAssemble); //!< リンク付けを表示するパーツに設定した配列の要素
			if(inOrder != assemble.order)
			{
				continue;
			}
			return i;
		}
		return -1;
	}
	
	/**
	 * 特定の手順の最後の一覧のインデックスを検索する
	 */
	public virtual int FindLastIndexInOrder(Array listAssemble, int inOrder)
	{
		int first_index = FindFirstIndexInOrder(listAssemble, inOrder);
		if(first_index == -1)
		{
			return -1;
		}
		int last_index = first_index;
		// Scans from the first match to the end. Entries of other orders in between are skipped,
		// so the last match in the whole list is returned.
		for(int i=first_index; i < listAssemble.length; i++)
		{
			PLAssemble assemble = ((listAssemble[i]) as PLAssemble); //!< リンク付けを表示するパーツに設定した配列の要素
			if(inOrder != assemble.order)
			{
				continue;
			}
			last_index = i;
		}
		return last_index;
	}
	
	/**
	 * 指定した手順において、組付可能な最初の一覧のインデックスを検索する
	 */
	public virtual int FindFirstAvailableInOrder(Array listAssemble, int inOrder)
	{
		for(int i=0; i < listAssemble.length; i++)
		{
			PLAssemble assemble = ((listAssemble[i]) as PLAssemble); //!< 表示するパーツに設定した配列の要素
			//順番が不一致
			if(assemble.order != inOrder)
			{
				continue;
			}
			//組付可能なら
			if(assemble.countOfLink == 0 && assemble.complete == false)
			{
				return i;
			}
		}
		return -1;
	}
	
	/**
	 * 指定した手順において、組付可能な最後の一覧のインデックスを検索する
	 */
	public virtual int FindLastAvailableInOrder(Array listAssemble, int inOrder)
	{
		int first_index = FindFirstAvailableInOrder(listAssemble, inOrder);
		if(first_index == -1)
		{
			return -1;
		}
		int last_index = first_index;
		// The returned range can contain entries of other orders between the first and last
		// available index.
		for(int i=first_index; i < listAssemble.length; i++)
		{
			PLAssemble assemble = ((listAssemble[i]) as PLAssemble); //!< リンク付けを表示するパーツに設定した配列の要素
			if(inOrder != assemble.order)
			{
				continue;
			}
			
			//組付可能なら
			if(assemble.countOfLink == 0 && assemble.complete == false)
			{
				last_index = i;
			}
		}
		return last_index;
	}
	
	/**
	 * 組付けの可否に応じてレバースイッチの位置を変更する
	 */
	public virtual void SetLever()
	{
		PLParts parts = p_mainFrm.p_content.p_selectedParts;	//!< パーツコンテンツ
		// The available list is rebuilt only when assembling is possible; otherwise the previous
		// list stays.
		bool lever = CheckEnableAssemble();
		SetLever(lever);
		if(lever == true)
		{//組付け可能なら、部品の正答を設定する
			MakeListAvailableAssemble(parts);
		}
	}
	public virtual void SetLever(bool enable)
	{
		// Starts from the default every time, so the 2.0 shift never builds up. The switch is
		// lowered on enable but not raised here on disable.
		Vector3 pos = p_posLeverDefault;
		if(enable == true)
		{//組付け可能ならレバー本体を右側に移動させ、スイッチを下側にする
			pos.x += 2.0f;
			Vector3 posSwitch = p_objLeverSwitch.transform.localPosition;
			posSwitch.y = p_leverLow;
			p_objLeverSwitch.transform.localPosition = posSwitch;
		}
		//レバー本体の移動をアニメーションにする
		p_mainFrm.StartAnimationObject (p_objLeverBody, p_objLeverBody.transform.localPosition, pos
									, 0, 0.2f 
									, PL_ANICTRLTYPE.TRIGONAL 
									, PL_ANIPARAM.LOCALPOS 
									); 
	}
	#endregion
}
