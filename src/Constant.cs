public enum LangType
{
    None,
    cn,
    en,
    Count,
}

public enum GameMode
{
    none,
    challenge,//挑战模式
    stage,//闯关模式
    eliminate,//稻草人
    versus,//对战模式
    /// <summary>
    /// Alias of versus, so count is 4 rather than the number of modes, and a loop running while
    /// below count skips versus.
    /// </summary>
    count = versus,
}

public enum RankType
{
    /// <summary>
    /// Same numbers as GameMode challenge and stage, so either type can be cast to the other.
    /// </summary>
    challenge = 1,
    stage = 2,
}

public enum HandType
{
    none,
    scissor,
    rock,
    paper,
}

public enum BumpType
{
    none,
    player,
    box,
    prop,
    floor,
    wall,
    guideWall,
    guideBody,
}

public enum JumpType
{
    none,
    level1,
    level2,
    level3,
    superJump,
}

public enum PropType
{
    none,
    biscuit,        //无颜饼干
    milk,           //波羊奶
    hamSausage,     //肉肠
    can,            //罐头
    bone,           //棕色带节肉
    tennisBall,     //网球
    slipper,        //拖鞋
    frisbee,        //飞碟
    football,       //皮球
    chicken,        //叫叫鸡
    superBone,      //大带节肉
    mop,            //拖把
    sock,           //臭袜子
    flag,           //旗帜
}

public enum EntityType
{
    none,

    player,
    box,
    prop,
    wall,
    guide,
}

public enum EntityGroupType
{
    none,
    startPoint,     //起始点
    endPoint,       //结束点
    wall,           //场景中间的碰撞体
    border,         //背景上的边线

}

public enum RoleDirection
{
    none,//无
    up,//上
    left,//左
    right,//右
    down,//下
}

public enum PlayerStatus
{
    none,
    stand,//站立
    autoJump,//主动跳跃
    manualJump,//被动跳跃
    superJump,//特殊跳跃
}

public enum JumpStatus
{
    none,
    rise,
    drop,
    rotate,
    fly,
    bump,
    struggle,
    freeFall,
}

public enum BoxType
{
    none,
    /// <summary>
    /// Because empty takes 1, scissor, rock and paper here are one higher than in HandType, so a
    /// direct cast between the two is off by one.
    /// </summary>
    empty,      //没出的拳
    scissor,    //剪刀
    rock,       //石头
    paper,      //布
    unknow,     //未知
    metal,      //金盒子
}

public enum GameStatus
{
    none,
    gameStart,      //游戏开始
    gamePlay,       //游戏进行
    gameOver,       //游戏结束
    gameRebuild,    //游戏重开
    gamePassLevel,  //游戏过关
    gameRevive,     //游戏复活
    gameSureBox,    //游戏确认出拳
    gameAddBox,     //游戏追加盒子
    gameGuide,      //游戏引导
}

public enum GuideType
{
    none,
    jump,               //跳跃引导
    scissor,            //剪刀引导
    rock,               //石头引导
    paper,              //布引导
    superPower,         //超级力量引导
    buyHP,              //购买生命值 

    /// <summary>
    /// Kept at 100, apart from steps 1 to 6, so new steps can be added before it without
    /// renumbering it.
    /// </summary>
    complete = 100,        //引导结束
}
