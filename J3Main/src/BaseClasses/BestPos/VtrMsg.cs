/*
 * Holds the state of terminal payment exchanges as public static fields that callers read and
 * write directly. The fields are per-message send and receive items grouped by number, a res_ set
 * of reply items, and flags such as m_sICType and m_IsHalbu. The class has no logic beyond two
 * reset methods, so related fields are linked only by their names. Nothing copies a send value
 * into a receive field or a block value into res_. Every string without an initializer is null at
 * process start and reads as "" only after the method that clears it has run.
 */
namespace J3Main.BaseClasses.BestPos
{
    /// <summary>
    /// All members except resultVal are static, so every till screen and payment flow in the
    /// process shares one set of these fields. Only one terminal exchange can safely be in progress
    /// at a time. A second exchange started before the first is read back overwrites it.
    /// </summary>
    public class VtrMsg
    {
        /// <summary>
        /// This is reset to 0 by ClearData, so code that reads it must treat 0 as the state with no
        /// IC type chosen.
        /// </summary>
        public static int m_sICType = 0;
        /// <summary>
        /// This has no initializer, and neither clear method assigns it, so it keeps its last value
        /// across transactions and is null until first set.
        /// </summary>
        public static string m_Certify_no;
        /// <summary>
        /// This is null at process start and set to "" by ClearData only. It is separate from every
        /// block's Keyin item, which MsgClear resets, so after only one of the two clears the keyin
        /// values can disagree.
        /// </summary>
        public static string S_keyin;
        /// <summary>
        /// Like S_keyin, this is reset only by ClearData. It shares no storage with the 341
        /// Token_no items on either side, so a token written here does not appear there, nor the
        /// reverse.
        /// </summary>
        public static string S_Token;
        /// <summary>
        /// This is reset to false by ClearData. It is a flag kept apart from the string Halbu
        /// fields of the 101, 121 and 801 blocks, so setting one does not update the other.
        /// </summary>
        public static bool m_IsHalbu = false;
        /// <summary>
        /// This is a separate static from SendData_Hanuriit_401_Simple_trade_div. ClearData empties
        /// this one and MsgClear empties the 401 one, so clearing only one side leaves the other
        /// holding the old value.
        /// </summary>
        public static string Simple_trade_div;
        /// <summary>
        /// This is reset to "" by ClearData only, not by MsgClear.
        /// </summary>
        public static string CashIcSignData;
        /// <summary>
        /// The three TossFront fields are null until ClearData first runs and are set to "" there.
        /// MsgClear leaves them untouched, so values written for one payment persist until
        /// ClearData.
        /// </summary>
        public static string TossFrontCardType;
        public static string TossFrontPinIndex;
        public static string TossFrontPin;

        /// <summary>
        /// This field has no initializer, like the block fields below it. It stays null until
        /// MsgClear runs, so callers that concatenate or check length before the first clear see
        /// null, not "".
        /// </summary>
        public static string SendData_Hanuriit_SubData;
        /// <summary>
        /// The 101 block holds one card payment exchange. SDATA and RDATA sit beside the individual
        /// send and receive items, and nothing here keeps them in step, so whichever side a caller
        /// fills is the only one that holds data.
        /// </summary>
        public static string SendData_Hanuriit_101_SDATA;
        /// <summary>
        /// Send and receive each have their own Msg_type field. Writing the send value leaves
        /// ReceiveData_Hanuriit_101_Msg_type as it was, so comparing request and reply types means
        /// reading both fields.
        /// </summary>
        public static string SendData_Hanuriit_101_Msg_type;
        /// <summary>
        /// The 101, 121, 201 and 401 send blocks each have a single Cancel_reason, 801 has both
        /// Cancel_reason and Cancel_type, and 303 and 341 have neither.
        /// </summary>
        public static string SendData_Hanuriit_101_Cancel_reason;
        public static string SendData_Hanuriit_101_Keyin;
        /// <summary>
        /// Track_data appears in the 101, 121 and 201 send blocks only; 303, 401, 341 and 801 have
        /// no such item.
        /// </summary>
        public static string SendData_Hanuriit_101_Track_data;
        public static string SendData_Hanuriit_101_Halbu;
        public static string SendData_Hanuriit_101_Pay_amount;
        public static string SendData_Hanuriit_101_Tax;
        public static string SendData_Hanuriit_101_Svrcharge;
        /// <summary>
        /// Amount values are carried as strings, so any sum of Pay_amount, Tax and Svrcharge, or
        /// any comparison, has to parse them first. An empty string after a clear will not parse as
        /// a number.
        /// </summary>
        public static string SendData_Hanuriit_101_Amount;
        /// <summary>
        /// Org_approval_no and Org_auth_date exist only on the send side. The reply's Approval_no
        /// and Auth_date are separate receive fields, so a value reaches these two only if a caller
        /// copies it across.
        /// </summary>
        public static string SendData_Hanuriit_101_Org_approval_no;
        public static string SendData_Hanuriit_101_Org_auth_date;
        /// <summary>
        /// Term_id and Trade_serial_no appear on both sides of the block as separate fields.
        /// Nothing ties a sent pair to the received pair, so a mismatch shows only by comparing
        /// them.
        /// </summary>
        public static string SendData_Hanuriit_101_Term_id;
        public static string SendData_Hanuriit_101_Trade_serial_no;
        /// <summary>
        /// Vcode is in every send block except 303, and in every reply block including 303, with
        /// res_Vcode matching it by name.
        /// </summary>
        public static string SendData_Hanuriit_101_Vcode;
        /// <summary>
        /// Only the 101, 121 and 801 send blocks have an Esign_div item. The 201, 303, 401 and 341
        /// blocks have none, so code that sets it by block number must skip those four.
        /// </summary>
        public static string SendData_Hanuriit_101_Esign_div;
        public static string ReceiveData_Hanuriit_101_RDATA;
        /// <summary>
        /// The reply length is a string. After MsgClear it is "", which int.TryParse reports as a
        /// failure and int.Parse rejects, so code that checks it against RDATA has to handle the
        /// empty case first.
        /// </summary>
        public static string ReceiveData_Hanuriit_101_Msg_length;
        public static string ReceiveData_Hanuriit_101_Msg_type;
        public static string ReceiveData_Hanuriit_101_Msg_ver;
        /// <summary>
        /// Trade_date and Trade_time are separate from Auth_date and Auth_time below. All four are
        /// strings, and nothing here relates the trade pair to the auth pair.
        /// </summary>
        public static string ReceiveData_Hanuriit_101_Trade_date;
        public static string ReceiveData_Hanuriit_101_Trade_time;
        public static string ReceiveData_Hanuriit_101_Term_div;
        public static string ReceiveData_Hanuriit_101_Term_id;
        public static string ReceiveData_Hanuriit_101_Pos_no;
        public static string ReceiveData_Hanuriit_101_Trade_serial_no;
        public static string ReceiveData_Hanuriit_101_Vcode;
        public static string ReceiveData_Hanuriit_101_Auth_stat;
        public static string ReceiveData_Hanuriit_101_Resp_code;
        /// <summary>
        /// Smart_trade_no and Van_trade_no sit side by side. The 341 reply has Van_trade_no but no
        /// Smart_trade_no, so code shared across replies cannot count on the latter.
        /// </summary>
        public static string ReceiveData_Hanuriit_101_Smart_trade_no;
        public static string ReceiveData_Hanuriit_101_Van_trade_no;
        public static string ReceiveData_Hanuriit_101_Auth_date;
        public static string ReceiveData_Hanuriit_101_Auth_time;
        /// <summary>
        /// The 101, 201, 401 and 801 replies carry Approval_no, and res_Approval_no mirrors the
        /// name, but the 303 and 341 replies have no such item.
        /// </summary>
        public static string ReceiveData_Hanuriit_101_Approval_no;
        public static string ReceiveData_Hanuriit_101_Bill_no;
        /// <summary>
        /// Issue_code and Issue_name here are receive items. The 401 block also sends an
        /// Issue_code, which is a separate field from its received one.
        /// </summary>
        public static string ReceiveData_Hanuriit_101_Issue_code;
        public static string ReceiveData_Hanuriit_101_Issue_name;
        public static string ReceiveData_Hanuriit_101_Acquire_code;
        public static string ReceiveData_Hanuriit_101_Acquire_name;
        public static string ReceiveData_Hanuriit_101_Acquire_serial_no;
        /// <summary>
        /// Card_name, Merchant_no, the point items and the Acquire_type, Card_type and Card_kind
        /// items have no res_ counterpart, so they can be read only from this block.
        /// </summary>
        public static string ReceiveData_Hanuriit_101_Card_name;
        public static string ReceiveData_Hanuriit_101_Merchant_no;
        /// <summary>
        /// The three point values are strings found only in the 101 reply. Adding or comparing them
        /// needs parsing first, and each reads "" after MsgClear.
        /// </summary>
        public static string ReceiveData_Hanuriit_101_Trade_point;
        public static string ReceiveData_Hanuriit_101_Useable_point;
        public static string ReceiveData_Hanuriit_101_Save_point;
        public static string ReceiveData_Hanuriit_101_Acquire_type;
        public static string ReceiveData_Hanuriit_101_Card_type;
        public static string ReceiveData_Hanuriit_101_Card_kind;
        public static string ReceiveData_Hanuriit_101_Msg1;
        public static string ReceiveData_Hanuriit_101_Msg2;
        public static string ReceiveData_Hanuriit_101_Notice1;
        public static string ReceiveData_Hanuriit_101_Notice2;
        public static string ReceiveData_Hanuriit_101_Hostname;

        /// <summary>
        /// The 121 block carries PIN payment data, including Enc_key_idx and Pin. It has send
        /// fields only; no ReceiveData_Hanuriit_121 fields exist, so a reply to this request cannot
        /// be stored under a 121 name.
        /// </summary>
        public static string SendData_Hanuriit_121_SDATA;
        /// <summary>
        /// The 121 send items follow the 101 order, with Enc_key_idx and Pin placed between
        /// Org_auth_date and Term_id, and MsgClear empties them in that same order.
        /// </summary>
        public static string SendData_Hanuriit_121_Msg_type;
        public static string SendData_Hanuriit_121_Cancel_reason;
        public static string SendData_Hanuriit_121_Keyin;
        public static string SendData_Hanuriit_121_Track_data;
        public static string SendData_Hanuriit_121_Halbu;
        public static string SendData_Hanuriit_121_Pay_amount;
        public static string SendData_Hanuriit_121_Tax;
        public static string SendData_Hanuriit_121_Svrcharge;
        public static string SendData_Hanuriit_121_Amount;
        public static string SendData_Hanuriit_121_Org_approval_no;
        public static string SendData_Hanuriit_121_Org_auth_date;
        public static string SendData_Hanuriit_121_Enc_key_idx;
        /// <summary>
        /// MsgClear sets this to "", which drops the reference between transactions, but the
        /// earlier string object stays in memory until it is collected.
        /// </summary>
        public static string SendData_Hanuriit_121_Pin;
        public static string SendData_Hanuriit_121_Term_id;
        public static string SendData_Hanuriit_121_Trade_serial_no;
        public static string SendData_Hanuriit_121_Vcode;
        public static string SendData_Hanuriit_121_Esign_div;

        ///////////////////////////////////////////////////////////
        public static string SendData_Hanuriit_201_SDATA;
        public static string SendData_Hanuriit_201_Msg_type;
        public static string SendData_Hanuriit_201_Keyin;
        public static string SendData_Hanuriit_201_Track_data;
        /// <summary>
        /// Trader_div is a 201 send item and Income_div is a 201 receive item. Neither has a res_
        /// field, and nothing copies one into the other.
        /// </summary>
        public static string SendData_Hanuriit_201_Trader_div;
        public static string SendData_Hanuriit_201_Pay_amount;
        public static string SendData_Hanuriit_201_Tax;
        public static string SendData_Hanuriit_201_Svrcharge;
        public static string SendData_Hanuriit_201_Amount;
        public static string SendData_Hanuriit_201_Org_approval_no;
        public static string SendData_Hanuriit_201_Org_auth_date;
        public static string SendData_Hanuriit_201_Cancel_reason;
        public static string SendData_Hanuriit_201_Term_id;
        public static string SendData_Hanuriit_201_Trade_serial_no;
        public static string SendData_Hanuriit_201_Vcode;
        /// <summary>
        /// Unlike the 101 reply, the 201 reply has no Acquire_serial_no, Card_name or point items,
        /// so code shared between the two blocks must not expect those names here.
        /// </summary>
        public static string ReceiveData_Hanuriit_201_RDATA;
        public static string ReceiveData_Hanuriit_201_Msg_length;
        public static string ReceiveData_Hanuriit_201_Msg_type;
        public static string ReceiveData_Hanuriit_201_Msg_ver;
        public static string ReceiveData_Hanuriit_201_Trade_date;
        public static string ReceiveData_Hanuriit_201_Trade_time;
        public static string ReceiveData_Hanuriit_201_Term_div;
        public static string ReceiveData_Hanuriit_201_Term_id;
        public static string ReceiveData_Hanuriit_201_Pos_no;
        public static string ReceiveData_Hanuriit_201_Trade_serial_no;
        public static string ReceiveData_Hanuriit_201_Vcode;
        public static string ReceiveData_Hanuriit_201_Auth_stat;
        public static string ReceiveData_Hanuriit_201_Resp_code;
        public static string ReceiveData_Hanuriit_201_Smart_trade_no;
        public static string ReceiveData_Hanuriit_201_Van_trade_no;
        public static string ReceiveData_Hanuriit_201_Auth_date;
        public static string ReceiveData_Hanuriit_201_Auth_time;
        public static string ReceiveData_Hanuriit_201_Approval_no;
        public static string ReceiveData_Hanuriit_201_Bill_no;
        public static string ReceiveData_Hanuriit_201_Issue_code;
        public static string ReceiveData_Hanuriit_201_Issue_name;
        public static string ReceiveData_Hanuriit_201_Acquire_code;
        public static string ReceiveData_Hanuriit_201_Acquire_name;
        public static string ReceiveData_Hanuriit_201_Merchant_no;
        public static string ReceiveData_Hanuriit_201_Income_div;
        public static string ReceiveData_Hanuriit_201_Msg1;
        public static string ReceiveData_Hanuriit_201_Msg2;
        public static string ReceiveData_Hanuriit_201_Notice1;
        public static string ReceiveData_Hanuriit_201_Notice2;
        public static string ReceiveData_Hanuriit_201_Hostname;
        ///////////////////////////////////////////////////////////
        public static string SendData_Hanuriit_303_SDATA;
        public static string SendData_Hanuriit_303_Msg_type;
        public static string SendData_Hanuriit_303_Chech_div;
        public static string SendData_Hanuriit_303_Chech_number;
        public static string SendData_Hanuriit_303_Issue_bank_code;
        public static string SendData_Hanuriit_303_Issue_branch_code;
        public static string SendData_Hanuriit_303_Check_kind_code;
        /// <summary>
        /// This is the 303 block's only amount item, a string with no Pay_amount, Tax or Svrcharge
        /// items beside it.
        /// </summary>
        public static string SendData_Hanuriit_303_Check_amount;
        public static string SendData_Hanuriit_303_Issue_date;
        public static string SendData_Hanuriit_303_Account_serial;
        public static string SendData_Hanuriit_303_Term_id;
        public static string SendData_Hanuriit_303_Trade_serial_no;
        /// <summary>
        /// The 303 reply ends after the notices and Hostname and has no Approval_no, Bill_no,
        /// issuer or acquirer items, so a reader shared with other blocks must treat those as
        /// absent.
        /// </summary>
        public static string ReceiveData_Hanuriit_303_RDATA;
        public static string ReceiveData_Hanuriit_303_Msg_length;
        public static string ReceiveData_Hanuriit_303_Msg_type;
        public static string ReceiveData_Hanuriit_303_Msg_ver;
        public static string ReceiveData_Hanuriit_303_Trade_date;
        public static string ReceiveData_Hanuriit_303_Trade_time;
        public static string ReceiveData_Hanuriit_303_Term_div;
        public static string ReceiveData_Hanuriit_303_Term_id;
        public static string ReceiveData_Hanuriit_303_Pos_no;
        public static string ReceiveData_Hanuriit_303_Trade_serial_no;
        public static string ReceiveData_Hanuriit_303_Vcode;
        public static string ReceiveData_Hanuriit_303_Auth_stat;
        public static string ReceiveData_Hanuriit_303_Resp_code;
        public static string ReceiveData_Hanuriit_303_Smart_trade_no;
        public static string ReceiveData_Hanuriit_303_Van_trade_no;
        public static string ReceiveData_Hanuriit_303_Auth_date;
        public static string ReceiveData_Hanuriit_303_Auth_time;
        public static string ReceiveData_Hanuriit_303_Msg1;
        public static string ReceiveData_Hanuriit_303_Msg2;
        public static string ReceiveData_Hanuriit_303_Notice1;
        public static string ReceiveData_Hanuriit_303_Notice2;
        public static string ReceiveData_Hanuriit_303_Hostname;
        ///////////////////////////////////////////////////////////
        public static string SendData_Hanuriit_401_SDATA;
        public static string SendData_Hanuriit_401_Msg_type;
        public static string SendData_Hanuriit_401_Cancel_reason;
        public static string SendData_Hanuriit_401_Keyin;
        public static string SendData_Hanuriit_401_Simple_trade_div;
        public static string SendData_Hanuriit_401_Pay_amount;
        public static string SendData_Hanuriit_401_Tax;
        public static string SendData_Hanuriit_401_Svrcharge;
        public static string SendData_Hanuriit_401_Amount;
        public static string SendData_Hanuriit_401_Org_approval_no;
        public static string SendData_Hanuriit_401_Org_auth_date;
        public static string SendData_Hanuriit_401_Issue_code;
        public static string SendData_Hanuriit_401_Issue_jum_code;
        /// <summary>
        /// Iccard_serial exists on both the send and receive side of 401 as two separate fields,
        /// and the sent value is not copied to the received one.
        /// </summary>
        public static string SendData_Hanuriit_401_Iccard_serial;
        public static string SendData_Hanuriit_401_Term_id;
        public static string SendData_Hanuriit_401_Trade_serial_no;
        public static string SendData_Hanuriit_401_Vcode;
        public static string ReceiveData_Hanuriit_401_RDATA;
        public static string ReceiveData_Hanuriit_401_Msg_length;
        public static string ReceiveData_Hanuriit_401_Msg_type;
        public static string ReceiveData_Hanuriit_401_Msg_ver;
        public static string ReceiveData_Hanuriit_401_Trade_date;
        public static string ReceiveData_Hanuriit_401_Trade_time;
        public static string ReceiveData_Hanuriit_401_Term_div;
        public static string ReceiveData_Hanuriit_401_Term_id;
        public static string ReceiveData_Hanuriit_401_Pos_no;
        public static string ReceiveData_Hanuriit_401_Trade_serial_no;
        public static string ReceiveData_Hanuriit_401_Vcode;
        public static string ReceiveData_Hanuriit_401_Auth_stat;
        public static string ReceiveData_Hanuriit_401_Resp_code;
        public static string ReceiveData_Hanuriit_401_Smart_trade_no;
        public static string ReceiveData_Hanuriit_401_Van_trade_no;
        public static string ReceiveData_Hanuriit_401_Auth_date;
        public static string ReceiveData_Hanuriit_401_Auth_time;
        public static string ReceiveData_Hanuriit_401_Approval_no;
        public static string ReceiveData_Hanuriit_401_Iccard_serial;
        public static string ReceiveData_Hanuriit_401_Issue_code;
        public static string ReceiveData_Hanuriit_401_Issue_name;
        public static string ReceiveData_Hanuriit_401_Acquire_code;
        public static string ReceiveData_Hanuriit_401_Acquire_name;
        public static string ReceiveData_Hanuriit_401_Card_name;
        public static string ReceiveData_Hanuriit_401_Merchant_no;
        /// <summary>
        /// The four fee items are lower case after the block number, unlike the other receive
        /// items. They are strings with no res_ counterpart, so any fee arithmetic parses them
        /// first.
        /// </summary>
        public static string ReceiveData_Hanuriit_401_fee_rate;
        public static string ReceiveData_Hanuriit_401_merchant_fee;
        public static string ReceiveData_Hanuriit_401_issue_fee;
        public static string ReceiveData_Hanuriit_401_acquire_fee;
        /// <summary>
        /// Account_num and Balance appear only in the 401 reply. Balance is a string and reads ""
        /// after MsgClear, which does not parse as a number.
        /// </summary>
        public static string ReceiveData_Hanuriit_401_Account_num;
        public static string ReceiveData_Hanuriit_401_Balance;
        public static string ReceiveData_Hanuriit_401_Msg1;
        public static string ReceiveData_Hanuriit_401_Msg2;
        public static string ReceiveData_Hanuriit_401_Notice1;
        public static string ReceiveData_Hanuriit_401_Notice2;
        public static string ReceiveData_Hanuriit_401_Hostname;

        /////////////////////////////////////////////////////

        public static string SendData_Hanuriit_341_SDATA;
        public static string SendData_Hanuriit_341_Msg_type;
        public static string SendData_Hanuriit_341_Keyin;
        /// <summary>
        /// MsgClear sets this and the personal detail fields to "" with the rest of the 341 block,
        /// so calling it after a token exchange is what keeps them from lingering into the next
        /// one.
        /// </summary>
        public static string SendData_Hanuriit_341_Card_passwd;
        public static string SendData_Hanuriit_341_Real_person_name;
        public static string SendData_Hanuriit_341_Real_person_birth;
        public static string SendData_Hanuriit_341_Sex;
        public static string SendData_Hanuriit_341_Hp_Agency;
        public static string SendData_Hanuriit_341_Hp_no;
        public static string SendData_Hanuriit_341_Merchant_user_id;
        public static string SendData_Hanuriit_341_Merchant_extra_user_id;
        public static string SendData_Hanuriit_341_SubMall_id;
        public static string SendData_Hanuriit_341_Token_no;
        public static string SendData_Hanuriit_341_Term_id;
        public static string SendData_Hanuriit_341_Trade_serial_no;
        public static string SendData_Hanuriit_341_Vcode;
        /// <summary>
        /// The 341 reply lacks Msg_ver, Trade_serial_no, Smart_trade_no and Approval_no, which
        /// other replies have. It adds Token_no, Bank_name, Mask_bank_no, Token_config and
        /// Issue_error_Msg, none of which has a res_ field.
        /// </summary>
        public static string ReceiveData_Hanuriit_341_RDATA;
        public static string ReceiveData_Hanuriit_341_Msg_length;
        public static string ReceiveData_Hanuriit_341_Msg_type;
        public static string ReceiveData_Hanuriit_341_Trade_date;
        public static string ReceiveData_Hanuriit_341_Trade_time;
        public static string ReceiveData_Hanuriit_341_Term_div;
        public static string ReceiveData_Hanuriit_341_Term_id;
        public static string ReceiveData_Hanuriit_341_Pos_no;
        public static string ReceiveData_Hanuriit_341_Van_trade_no;
        public static string ReceiveData_Hanuriit_341_Vcode;
        public static string ReceiveData_Hanuriit_341_Auth_stat;
        public static string ReceiveData_Hanuriit_341_Resp_code;
        public static string ReceiveData_Hanuriit_341_Msg1;
        public static string ReceiveData_Hanuriit_341_Msg2;
        public static string ReceiveData_Hanuriit_341_Token_no;
        public static string ReceiveData_Hanuriit_341_Bank_name;
        public static string ReceiveData_Hanuriit_341_Mask_bank_no;
        public static string ReceiveData_Hanuriit_341_Token_config;
        public static string ReceiveData_Hanuriit_341_Issue_error_Msg;
        public static string ReceiveData_Hanuriit_341_Hostname;

        /////////////////////////////////////////////////////

        public static string SendData_Hanuriit_801_SDATA;
        public static string SendData_Hanuriit_801_Msg_type;
        public static string SendData_Hanuriit_801_Cancel_reason;
        public static string SendData_Hanuriit_801_Cancel_type;
        public static string SendData_Hanuriit_801_Keyin;
        /// <summary>
        /// Barcode_no and the three Sub_simple_data items exist on the 801 send side, the 801
        /// receive side and in res_, as three separate fields each.
        /// </summary>
        public static string SendData_Hanuriit_801_Barcode_no;
        public static string SendData_Hanuriit_801_Halbu;
        public static string SendData_Hanuriit_801_Pay_amount; //결제금액    
        public static string SendData_Hanuriit_801_Tax;//부가세
        public static string SendData_Hanuriit_801_Svrcharge;//봉사료
        public static string SendData_Hanuriit_801_Amount;//총금액
        /// <summary>
        /// The send item is Dc_amount with a lower-case a, while the receive item and res_Dc_Amount
        /// use Dc_Amount, so code matching them by name must allow for the difference.
        /// </summary>
        public static string SendData_Hanuriit_801_Dc_amount;//사용금액
        /// <summary>
        /// Current_code and Store_code are 801 send items with no receive or res_ counterpart.
        /// </summary>
        public static string SendData_Hanuriit_801_Current_code;
        public static string SendData_Hanuriit_801_Store_code;
        public static string SendData_Hanuriit_801_Org_approval_no;
        public static string SendData_Hanuriit_801_Org_auth_date;
        public static string SendData_Hanuriit_801_Term_id;
        public static string SendData_Hanuriit_801_Trade_serial_no;
        public static string SendData_Hanuriit_801_Sub_simple_data1;
        public static string SendData_Hanuriit_801_Sub_simple_data2;
        public static string SendData_Hanuriit_801_Sub_simple_data3;
        public static string SendData_Hanuriit_801_Vcode;
        public static string SendData_Hanuriit_801_Esign_div;
        public static string ReceiveData_Hanuriit_801_RDATA;
        public static string ReceiveData_Hanuriit_801_Msg_length;
        public static string ReceiveData_Hanuriit_801_Msg_type;
        public static string ReceiveData_Hanuriit_801_Msg_ver;
        public static string ReceiveData_Hanuriit_801_Trade_date;
        public static string ReceiveData_Hanuriit_801_Trade_time;
        public static string ReceiveData_Hanuriit_801_Term_div;
        public static string ReceiveData_Hanuriit_801_Term_id;
        public static string ReceiveData_Hanuriit_801_Pos_no;
        public static string ReceiveData_Hanuriit_801_Trade_serial_no;
        public static string ReceiveData_Hanuriit_801_Vcode;
        public static string ReceiveData_Hanuriit_801_Auth_stat;
        public static string ReceiveData_Hanuriit_801_Resp_code;
        public static string ReceiveData_Hanuriit_801_Smart_trade_no;
        public static string ReceiveData_Hanuriit_801_Van_trade_no;
        public static string ReceiveData_Hanuriit_801_Auth_date;
        public static string ReceiveData_Hanuriit_801_Auth_time;
        public static string ReceiveData_Hanuriit_801_Approval_no;
        public static string ReceiveData_Hanuriit_801_Bill_no;
        public static string ReceiveData_Hanuriit_801_Issue_code;
        public static string ReceiveData_Hanuriit_801_Issue_name;
        public static string ReceiveData_Hanuriit_801_Acquire_code;
        public static string ReceiveData_Hanuriit_801_Acquire_name;
        public static string ReceiveData_Hanuriit_801_Acquire_serial_no;
        public static string ReceiveData_Hanuriit_801_Barcode_no;
        /// <summary>
        /// The reply gives Req_Amount, Amount and Dc_Amount as three strings. Nothing here keeps
        /// them consistent, and comparing them needs parsing.
        /// </summary>
        public static string ReceiveData_Hanuriit_801_Req_Amount;
        public static string ReceiveData_Hanuriit_801_Amount;
        public static string ReceiveData_Hanuriit_801_Dc_Amount;
        /// <summary>
        /// Membership_Barcode is a reply item found only in 801; res_Membership_Barcode shares its
        /// name but is a separate field.
        /// </summary>
        public static string ReceiveData_Hanuriit_801_Membership_Barcode;
        public static string ReceiveData_Hanuriit_801_Sub_simple_data1;
        public static string ReceiveData_Hanuriit_801_Sub_simple_data2;
        public static string ReceiveData_Hanuriit_801_Sub_simple_data3;
        public static string ReceiveData_Hanuriit_801_Msg1;
        public static string ReceiveData_Hanuriit_801_Msg2;
        public static string ReceiveData_Hanuriit_801_Notice1;
        /// <summary>
        /// The trailing l is part of the name as it stands, so code that reads the second notice
        /// for 801 must use this exact spelling rather than Notice2.
        /// </summary>
        public static string ReceiveData_Hanuriit_801_Notice2l;
        public static string ReceiveData_Hanuriit_801_Hostname;
        /// <summary>
        /// The three Emv_fld items are 801 receive fields with matching res_Emv_fld_ fields, and
        /// writing one set leaves the other as it was.
        /// </summary>
        public static string ReceiveData_Hanuriit_801_Emv_fld_type;
        public static string ReceiveData_Hanuriit_801_Emv_fld_len;
        public static string ReceiveData_Hanuriit_801_Emv_fld_val;

        /// <summary>
        /// Unlike the block fields, the res_ fields start as "". They can be read before any clear
        /// without a null check and are reset to "" by ClearData.
        /// </summary>
        public static string res_Emv_fld_val = "";
        public static string res_Emv_fld_len = "";
        public static string res_Emv_fld_type = "";
        /// <summary>
        /// The res_ fields mirror the receive item names of one reply, so they can hold a reply
        /// without regard to which message block it came from. ClearData is the only place shown
        /// that resets them.
        /// </summary>
        public static string res_Hostname = "";
        public static string res_Notice2 = "";
        public static string res_Notice1 = "";
        public static string res_Msg2 = "";
        public static string res_Msg1 = "";
        public static string res_Sub_simple_data3 = "";
        public static string res_Sub_simple_data2 = "";
        public static string res_Sub_simple_data1 = "";
        public static string res_Membership_Barcode = "";
        /// <summary>
        /// res_Dc_Amount, res_Amount and res_Req_Amount read "" at start and after ClearData, so
        /// parsing them before a reply is stored yields no number.
        /// </summary>
        public static string res_Dc_Amount = "";
        public static string res_Amount = "";
        public static string res_Req_Amount = "";
        public static string res_Barcode_no = "";
        public static string res_Acquire_serial_no = "";
        public static string res_Acquire_name = "";
        public static string res_Acquire_code = "";
        public static string res_Issue_name = "";
        public static string res_Issue_code = "";
        public static string res_Bill_no = "";
        public static string res_Approval_no = "";
        public static string res_Auth_time = "";
        public static string res_Auth_date = "";
        public static string res_Van_trade_no = "";
        public static string res_Smart_trade_no = "";
        /// <summary>
        /// res_Resp_code and res_Auth_stat read "" both before any reply is stored and after
        /// ClearData, so an empty value does not show whether a reply was ever read.
        /// </summary>
        public static string res_Resp_code = "";
        public static string res_Auth_stat = "";
        public static string res_Vcode = "";
        public static string res_Trade_serial_no = "";
        public static string res_Pos_no = "";
        /// <summary>
        /// res_Term_id is independent of every block's send and receive Term_id fields, so storing
        /// a value in one does not fill the other.
        /// </summary>
        public static string res_Term_id = "";
        public static string res_Term_div = "";
        public static string res_Trade_time = "";
        public static string res_Trade_date = "";
        public static string res_Msg_ver = "";
        public static string res_Msg_type = "";
        /// <summary>
        /// This is the last res_ field and the last one ClearData empties. A field added after it
        /// keeps its old value across ClearData calls unless a matching line is added there too.
        /// </summary>
        public static string res_Msg_length = "";

        /// <summary>
        /// This is an instance field in a class that is otherwise used only through static members,
        /// so it is not shared the way the other fields are.
        /// </summary>
        private string resultVal;

        /// <summary>
        /// This resets to "" the send and receive fields of the 101, 121, 201, 303, 401 and 341
        /// blocks, plus SendData_Hanuriit_SubData. It does not touch the top-level flags, m_sICType
        /// or the res_ fields, which ClearData handles. A full reset between transactions therefore
        /// needs both methods.
        /// </summary>
        public static void MsgClear()
        {
            // Send //
            SendData_Hanuriit_SubData = "";

            // Each block is cleared send side first and then receive side, and the order between
            // blocks does not matter, since every line only assigns "". Removing a block from here
            // leaves that block holding the previous transaction's values, or null if it was never
            // set.
            SendData_Hanuriit_101_SDATA = "";
            SendData_Hanuriit_101_Msg_type = "";
            SendData_Hanuriit_101_Cancel_reason = "";
            SendData_Hanuriit_101_Keyin = "";
            SendData_Hanuriit_101_Track_data = "";
            SendData_Hanuriit_101_Halbu = "";
            SendData_Hanuriit_101_Pay_amount = "";
            SendData_Hanuriit_101_Tax = "";
            SendData_Hanuriit_101_Svrcharge = "";
            SendData_Hanuriit_101_Amount = "";
            SendData_Hanuriit_101_Org_approval_no = "";
            SendData_Hanuriit_101_Org_auth_date = "";
            SendData_Hanuriit_101_Term_id = "";
            SendData_Hanuriit_101_Trade_serial_no = "";
            SendData_Hanuriit_101_Vcode = "";
            SendData_Hanuriit_101_Esign_div = "";
            // recv //

            ReceiveData_Hanuriit_101_RDATA = "";
            ReceiveData_Hanuriit_101_Msg_length = "";
            ReceiveData_Hanuriit_101_Msg_type = "";
            ReceiveData_Hanuriit_101_Msg_ver = "";
            ReceiveData_Hanuriit_101_Trade_date = "";
            ReceiveData_Hanuriit_101_Trade_time = "";
            ReceiveData_Hanuriit_101_Term_div = "";
            ReceiveData_Hanuriit_101_Term_id = "";
            ReceiveData_Hanuriit_101_Pos_no = "";
            ReceiveData_Hanuriit_101_Trade_serial_no = "";
            ReceiveData_Hanuriit_101_Vcode = "";
            ReceiveData_Hanuriit_101_Auth_stat = "";
            ReceiveData_Hanuriit_101_Resp_code = "";
            ReceiveData_Hanuriit_101_Smart_trade_no = "";
            ReceiveData_Hanuriit_101_Van_trade_no = "";
            ReceiveData_Hanuriit_101_Auth_date = "";
            ReceiveData_Hanuriit_101_Auth_time = "";
            ReceiveData_Hanuriit_101_Approval_no = "";
            ReceiveData_Hanuriit_101_Bill_no = "";
            ReceiveData_Hanuriit_101_Issue_code = "";
            ReceiveData_Hanuriit_101_Issue_name = "";
            ReceiveData_Hanuriit_101_Acquire_code = "";
            ReceiveData_Hanuriit_101_Acquire_name = "";
            ReceiveData_Hanuriit_101_Acquire_serial_no = "";
            ReceiveData_Hanuriit_101_Card_name = "";
            ReceiveData_Hanuriit_101_Merchant_no = "";
            ReceiveData_Hanuriit_101_Trade_point = "";
            ReceiveData_Hanuriit_101_Useable_point = "";
            ReceiveData_Hanuriit_101_Save_point = "";
            ReceiveData_Hanuriit_101_Acquire_type = "";
            ReceiveData_Hanuriit_101_Card_type = "";
            ReceiveData_Hanuriit_101_Card_kind = "";
            ReceiveData_Hanuriit_101_Msg1 = "";
            ReceiveData_Hanuriit_101_Msg2 = "";
            ReceiveData_Hanuriit_101_Notice1 = "";
            ReceiveData_Hanuriit_101_Notice2 = "";
            ReceiveData_Hanuriit_101_Hostname = "";
            //////////////////////////////////////////

            // Send //
            SendData_Hanuriit_121_SDATA = "";
            SendData_Hanuriit_121_Msg_type = "";
            SendData_Hanuriit_121_Cancel_reason = "";
            SendData_Hanuriit_121_Keyin = "";
            SendData_Hanuriit_121_Track_data = "";
            SendData_Hanuriit_121_Halbu = "";
            SendData_Hanuriit_121_Pay_amount = "";
            SendData_Hanuriit_121_Tax = "";
            SendData_Hanuriit_121_Svrcharge = "";
            SendData_Hanuriit_121_Amount = "";
            SendData_Hanuriit_121_Org_approval_no = "";
            SendData_Hanuriit_121_Org_auth_date = "";
            SendData_Hanuriit_121_Enc_key_idx = "";
            SendData_Hanuriit_121_Pin = "";
            SendData_Hanuriit_121_Term_id = "";
            SendData_Hanuriit_121_Trade_serial_no = "";
            SendData_Hanuriit_121_Vcode = "";
            SendData_Hanuriit_121_Esign_div = "";

            // Send //
            SendData_Hanuriit_201_SDATA = "";
            SendData_Hanuriit_201_Msg_type = "";
            SendData_Hanuriit_201_Keyin = "";
            SendData_Hanuriit_201_Track_data = "";
            SendData_Hanuriit_201_Trader_div = "";
            SendData_Hanuriit_201_Pay_amount = "";
            SendData_Hanuriit_201_Tax = "";
            SendData_Hanuriit_201_Svrcharge = "";
            SendData_Hanuriit_201_Amount = "";
            SendData_Hanuriit_201_Org_approval_no = "";
            SendData_Hanuriit_201_Org_auth_date = "";
            SendData_Hanuriit_201_Cancel_reason = "";
            SendData_Hanuriit_201_Term_id = "";
            SendData_Hanuriit_201_Trade_serial_no = "";
            SendData_Hanuriit_201_Vcode = "";
            // recv //

            ReceiveData_Hanuriit_201_RDATA = "";
            ReceiveData_Hanuriit_201_Msg_length = "";
            ReceiveData_Hanuriit_201_Msg_type = "";
            ReceiveData_Hanuriit_201_Msg_ver = "";
            ReceiveData_Hanuriit_201_Trade_date = "";
            ReceiveData_Hanuriit_201_Trade_time = "";
            ReceiveData_Hanuriit_201_Term_div = "";
            ReceiveData_Hanuriit_201_Term_id = "";
            ReceiveData_Hanuriit_201_Pos_no = "";
            ReceiveData_Hanuriit_201_Trade_serial_no = "";
            ReceiveData_Hanuriit_201_Vcode = "";
            ReceiveData_Hanuriit_201_Auth_stat = "";
            ReceiveData_Hanuriit_201_Resp_code = "";
            ReceiveData_Hanuriit_201_Smart_trade_no = "";
            ReceiveData_Hanuriit_201_Van_trade_no = "";
            ReceiveData_Hanuriit_201_Auth_date = "";
            ReceiveData_Hanuriit_201_Auth_time = "";
            ReceiveData_Hanuriit_201_Approval_no = "";
            ReceiveData_Hanuriit_201_Bill_no = "";
            ReceiveData_Hanuriit_201_Issue_code = "";
            ReceiveData_Hanuriit_201_Issue_name = "";
            ReceiveData_Hanuriit_201_Acquire_code = "";
            ReceiveData_Hanuriit_201_Acquire_name = "";
            ReceiveData_Hanuriit_201_Merchant_no = "";
            ReceiveData_Hanuriit_201_Income_div = "";
            ReceiveData_Hanuriit_201_Msg1 = "";
            ReceiveData_Hanuriit_201_Msg2 = "";
            ReceiveData_Hanuriit_201_Notice1 = "";
            ReceiveData_Hanuriit_201_Notice2 = "";
            ReceiveData_Hanuriit_201_Hostname = "";

            //////////////////////////////////////////
            // Send //
            SendData_Hanuriit_303_Msg_type = "";
            SendData_Hanuriit_303_Chech_div = "";
            SendData_Hanuriit_303_Chech_number = "";
            SendData_Hanuriit_303_Issue_bank_code = "";
            SendData_Hanuriit_303_Issue_branch_code = "";
            SendData_Hanuriit_303_Check_kind_code = "";
            SendData_Hanuriit_303_Check_amount = "";
            SendData_Hanuriit_303_Issue_date = "";
            SendData_Hanuriit_303_Account_serial = "";
            SendData_Hanuriit_303_Term_id = "";
            SendData_Hanuriit_303_Trade_serial_no = "";

            // recv //
            ReceiveData_Hanuriit_303_RDATA = "";
            ReceiveData_Hanuriit_303_Msg_length = "";
            ReceiveData_Hanuriit_303_Msg_type = "";
            ReceiveData_Hanuriit_303_Msg_ver = "";
            ReceiveData_Hanuriit_303_Trade_date = "";
            ReceiveData_Hanuriit_303_Trade_time = "";
            ReceiveData_Hanuriit_303_Term_div = "";
            ReceiveData_Hanuriit_303_Term_id = "";
            ReceiveData_Hanuriit_303_Pos_no = "";
            ReceiveData_Hanuriit_303_Trade_serial_no = "";
            ReceiveData_Hanuriit_303_Vcode = "";
            ReceiveData_Hanuriit_303_Auth_stat = "";
            ReceiveData_Hanuriit_303_Resp_code = "";
            ReceiveData_Hanuriit_303_Smart_trade_no = "";
            ReceiveData_Hanuriit_303_Van_trade_no = "";
            ReceiveData_Hanuriit_303_Auth_date = "";
            ReceiveData_Hanuriit_303_Auth_time = "";
            ReceiveData_Hanuriit_303_Msg1 = "";
            ReceiveData_Hanuriit_303_Msg2 = "";
            ReceiveData_Hanuriit_303_Notice1 = "";
            ReceiveData_Hanuriit_303_Notice2 = "";
            ReceiveData_Hanuriit_303_Hostname = "";

            //////////////////////////////////////////
            // Send //

            SendData_Hanuriit_401_SDATA = "";
            SendData_Hanuriit_401_Msg_type = "";
            SendData_Hanuriit_401_Cancel_reason = "";
            SendData_Hanuriit_401_Keyin = "";
            SendData_Hanuriit_401_Simple_trade_div = "";
            SendData_Hanuriit_401_Pay_amount = "";
            SendData_Hanuriit_401_Tax = "";
            SendData_Hanuriit_401_Svrcharge = "";
            SendData_Hanuriit_401_Amount = "";
            SendData_Hanuriit_401_Org_approval_no = "";
            SendData_Hanuriit_401_Org_auth_date = "";
            SendData_Hanuriit_401_Issue_code = "";
            SendData_Hanuriit_401_Issue_jum_code = "";
            SendData_Hanuriit_401_Iccard_serial = "";
            SendData_Hanuriit_401_Term_id = "";
            SendData_Hanuriit_401_Trade_serial_no = "";
            SendData_Hanuriit_401_Vcode = "";

            // recv //
            ReceiveData_Hanuriit_401_RDATA = "";
            ReceiveData_Hanuriit_401_Msg_length = "";
            ReceiveData_Hanuriit_401_Msg_type = "";
            ReceiveData_Hanuriit_401_Msg_ver = "";
            ReceiveData_Hanuriit_401_Trade_date = "";
            ReceiveData_Hanuriit_401_Trade_time = "";
            ReceiveData_Hanuriit_401_Term_div = "";
            ReceiveData_Hanuriit_401_Term_id = "";
            ReceiveData_Hanuriit_401_Pos_no = "";
            ReceiveData_Hanuriit_401_Trade_serial_no = "";
            ReceiveData_Hanuriit_401_Vcode = "";
            ReceiveData_Hanuriit_401_Auth_stat = "";
            ReceiveData_Hanuriit_401_Resp_code = "";
            ReceiveData_Hanuriit_401_Smart_trade_no = "";
            ReceiveData_Hanuriit_401_Van_trade_no = "";
            ReceiveData_Hanuriit_401_Auth_date = "";
            ReceiveData_Hanuriit_401_Auth_time = "";
            ReceiveData_Hanuriit_401_Approval_no = "";
            ReceiveData_Hanuriit_401_Iccard_serial = "";
            ReceiveData_Hanuriit_401_Issue_code = "";
            ReceiveData_Hanuriit_401_Issue_name = "";
            ReceiveData_Hanuriit_401_Acquire_code = "";
            ReceiveData_Hanuriit_401_Acquire_name = "";
            ReceiveData_Hanuriit_401_Card_name = "";
            ReceiveData_Hanuriit_401_Merchant_no = "";
            // After this the fee items read "" rather than any zero amount, so code that parses
            // them must treat "" as no value.
            ReceiveData_Hanuriit_401_fee_rate = "";
            ReceiveData_Hanuriit_401_merchant_fee = "";
            ReceiveData_Hanuriit_401_issue_fee = "";
            ReceiveData_Hanuriit_401_acquire_fee = "";
            ReceiveData_Hanuriit_401_Account_num = "";
            ReceiveData_Hanuriit_401_Balance = "";
            ReceiveData_Hanuriit_401_Msg1 = "";
            ReceiveData_Hanuriit_401_Msg2 = "";
            ReceiveData_Hanuriit_401_Notice1 = "";
            ReceiveData_Hanuriit_401_Notice2 = "";
            ReceiveData_Hanuriit_401_Hostname = "";

            ///////////////////////////////////////////////////
            // Send //
            SendData_Hanuriit_341_SDATA = "";
            SendData_Hanuriit_341_Msg_type = "";
            SendData_Hanuriit_341_Keyin = "";
            SendData_Hanuriit_341_Card_passwd = "";
            SendData_Hanuriit_341_Real_person_name = "";
            SendData_Hanuriit_341_Real_person_birth = "";
            SendData_Hanuriit_341_Sex = "";
            SendData_Hanuriit_341_Hp_Agency = "";
            SendData_Hanuriit_341_Hp_no = "";
            SendData_Hanuriit_341_Merchant_user_id = "";
            SendData_Hanuriit_341_Merchant_extra_user_id = "";
            SendData_Hanuriit_341_SubMall_id = "";
            SendData_Hanuriit_341_Token_no = "";
            SendData_Hanuriit_341_Term_id = "";
            SendData_Hanuriit_341_Trade_serial_no = "";
            SendData_Hanuriit_341_Vcode = "";

            // recv //
            ReceiveData_Hanuriit_341_RDATA = "";
            ReceiveData_Hanuriit_341_Msg_length = "";
            ReceiveData_Hanuriit_341_Msg_type = "";
            ReceiveData_Hanuriit_341_Trade_date = "";
            ReceiveData_Hanuriit_341_Trade_time = "";
            ReceiveData_Hanuriit_341_Term_div = "";
            ReceiveData_Hanuriit_341_Term_id = "";
            ReceiveData_Hanuriit_341_Pos_no = "";
            ReceiveData_Hanuriit_341_Van_trade_no = "";
            ReceiveData_Hanuriit_341_Vcode = "";
            ReceiveData_Hanuriit_341_Auth_stat = "";
            ReceiveData_Hanuriit_341_Resp_code = "";
            ReceiveData_Hanuriit_341_Msg1 = "";
            ReceiveData_Hanuriit_341_Msg2 = "";
            ReceiveData_Hanuriit_341_Token_no = "";
            ReceiveData_Hanuriit_341_Bank_name = "";
            ReceiveData_Hanuriit_341_Mask_bank_no = "";
            ReceiveData_Hanuriit_341_Token_config = "";
            ReceiveData_Hanuriit_341_Issue_error_Msg = "";
            ReceiveData_Hanuriit_341_Hostname = "";
        }


        /// <summary>
        /// This resets the top-level flags and every res_ field, and leaves all SendData and
        /// ReceiveData block fields alone. For example, after a card payment, ClearData alone
        /// leaves ReceiveData_Hanuriit_101_Approval_no set, while res_Approval_no becomes "".
        /// </summary>
        public static void ClearData()
        {
            // This is reset to the same values the field initializers give, 0 and false, so after
            // ClearData these members read as they do at process start.
            m_sICType = 0;
            // From here on the strings are set to "" rather than back to null. After ClearData
            // they can be concatenated or measured without a null check, unlike before its first
            // call.
            Simple_trade_div = "";
            CashIcSignData = "";
            TossFrontCardType = "";
            TossFrontPinIndex = "";
            TossFrontPin = "";
            S_keyin = "";
            S_Token = "";
            // Resetting this flag does not touch any Halbu string. MsgClear empties those of 101
            // and 121, and the 801 one is assigned by neither method.
            m_IsHalbu = false;

            // The res_ fields are cleared in the same order as they are declared, which makes a
            // missing line easy to spot when a field is added.
            res_Emv_fld_val = "";
            res_Emv_fld_len = "";
            res_Emv_fld_type = "";
            res_Hostname = "";
            res_Notice2 = "";
            res_Notice1 = "";
            res_Msg2 = "";
            res_Msg1 = "";
            res_Sub_simple_data3 = "";
            res_Sub_simple_data2 = "";
            res_Sub_simple_data1 = "";
            res_Membership_Barcode = "";
            res_Dc_Amount = "";
            res_Amount = "";
            res_Req_Amount = "";
            res_Barcode_no = "";
            res_Acquire_serial_no = "";
            res_Acquire_name = "";
            res_Acquire_code = "";
            res_Issue_name = "";
            res_Issue_code = "";
            res_Bill_no = "";
            res_Approval_no = "";
            res_Auth_time = "";
            res_Auth_date = "";
            res_Van_trade_no = "";
            res_Smart_trade_no = "";
            res_Resp_code = "";
            res_Auth_stat = "";
            res_Vcode = "";
            res_Trade_serial_no = "";
            res_Pos_no = "";
            res_Term_id = "";
            res_Term_div = "";
            res_Trade_time = "";
            res_Trade_date = "";
            res_Msg_ver = "";
            res_Msg_type = "";
            res_Msg_length = "";


        }

        
    }
}
