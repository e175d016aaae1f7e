/// <summary>
/// 评论渠道
/// </summary>
public enum CommentType
{
    /// <summary>
    /// Members take implicit values from zero in declaration order.
    /// </summary>
    oppo,
    xiaomi,
    lenovo,
    baidu,
    m4399,
    vivo,
    qihoo360,
    jiuyou,
    haoyou,
    zhongxing,
    yyb,
    toutiao
}
