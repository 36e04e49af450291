using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Hero : MonoBehaviour
{
    //적 찾기
    /// <summary>
    /// Searches mEnemyList for the enemy to aim at. eType filters by physics mode (Animation = not
    /// in ragdoll, Physics = in ragdoll), eFlyType by mbFly. Only enemies strictly closer than
    /// fRange count; fAngle > 0 also keeps only those within fAngle degrees (yaw) of the hero's
    /// facing, 0 means any direction. MinDistance takes the nearest, MinAngle the one closest to
    /// the facing, PickupObject the nearest that can be lifted (a map object, or a monster lying
    /// knocked down). DPos is the vector from the hero to the enemy (zero and null when none).
    /// </summary>
    protected bool GetEnemyDPos(GetEnemyDPosType eType, GetEnemyDPosFlyType eFlyType, float fRange, EnemySearchMode eMode, float fAngle, out Vector3 DPos, out Enemy oTargetEnemy)
    {
        DPos = Vector3.zero;
        oTargetEnemy = null;

        float fMinValue = 0f;
        foreach (Enemy oEnemy in mEnemyList)
        {
            if (eType == GetEnemyDPosType.Animation && oEnemy.mbPhysics == true)
            {
                continue;
            }
            if (eType == GetEnemyDPosType.Physics && oEnemy.mbPhysics == false)
            {
                continue;
            }

            if (eFlyType == GetEnemyDPosFlyType.Fly && oEnemy.mbFly == false)
            {
                continue;
            }
            if (eFlyType == GetEnemyDPosFlyType.Ground && oEnemy.mbFly == true)
            {
                continue;
            }

            Vector3 TempPos = oEnemy.GetPos() - transform.position;
            float fDistance = TempPos.magnitude;
            if (fDistance >= fRange)
            {
                continue;
            }

            Quaternion DQ = Quaternion.LookRotation(TempPos);
            float fDeltaAngle = Mathf.Abs(Mathf.DeltaAngle(DQ.eulerAngles.y, transform.rotation.eulerAngles.y));
            if (fAngle > 0f && fDeltaAngle >= fAngle)
            {
                continue;
            }

            float fValue;
            if (eMode == EnemySearchMode.MinAngle)
            {
                fValue = fDeltaAngle;
            }
            else if (eMode == EnemySearchMode.PickupObject)
            {
                // 맵 오브젝트나 쓰러져 있는 몬스터만 들 수 있다
                if (oEnemy.mMonsterData.meType != MonsterData.Type.MapObject && (oEnemy.mbPhysics == false || oEnemy.mbHoldEnd == false))
                {
                    continue;
                }
                fValue = fDistance;
            }
            else
            {
                fValue = fDistance;
            }

            if (oTargetEnemy == null || fValue < fMinValue)
            {
                fMinValue = fValue;
                oTargetEnemy = oEnemy;
                DPos = TempPos;
            }
        }

        return oTargetEnemy != null;
    }
}
