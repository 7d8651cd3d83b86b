/*
 * Declares the native entry points a card-payment terminal workflow calls through platform invoke:
 * one INI-file reader from kernel32, a large set of functions in VtrRemoteDll.dll, and two
 * signature routines in SMTSignEncDec.dll. The class keeps no managed state, so any session state
 * or required call order lives inside the native libraries. Most text parameters are StringBuilder
 * buffers that the native side fills in place, and the caller reads results back from those same
 * objects after the int return. Byte-array and ref byte parameters carry binary data that a
 * null-terminated text buffer would cut short.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using System.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace J3Main.BaseClasses.BestPos
{
    /// <summary>
    /// Holds only static extern declarations, so creating an instance gives nothing. Each
    /// declaration is bound lazily on its first call: a missing DLL raises DllNotFoundException and
    /// a missing export raises EntryPointNotFoundException at that point, not at startup.
    /// Declarations without an explicit CharSet still use the DllImport default, which is Ansi.
    /// Every StringBuilder here therefore crosses as an ANSI char buffer in the system code page,
    /// and text outside that code page does not survive the round trip.
    /// </summary>
    public class VtrDllImport
    {
        /// <summary>
        /// Win32 call that reads one value from an INI-style file: it looks up key under section
        /// and copies the text into retVal, or copies def when the key is absent. With the Ansi
        /// default and no ExactSpelling, the runtime resolves the ANSI export. The size argument
        /// must not exceed retVal's capacity. For example, with capacity 255, size 255 and a
        /// 300-character value, the function writes 254 characters plus a terminator and returns
        /// 254. The return value counts the characters copied, excluding the terminator.
        /// </summary>
        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);


        /// <summary>
        /// Widest token call. It adds TitleCaption, Trade_type, Card_type, Device_type, PinIndex
        /// and Pin to the fields the other token calls share, and native code matches parameters by
        /// position only, so reordering them here silently swaps buffers. Unlike the other token
        /// calls, vt_data is a byte array, which is pinned and written in place. Its contents
        /// therefore are not cut at the first zero byte, but the array must already be long enough
        /// for what the native side writes. A null StringBuilder crosses as a null pointer.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetTotalToken(	[In, Out] StringBuilder TitleCaption,		//char* TitleCaption 
															[In, Out] StringBuilder Term_div,			//char* Term_div
															[In, Out] StringBuilder Term_id,			//char* Term_id
															[In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
															[In, Out] StringBuilder Certify_no ,		//char* Certify_no
															[In, Out] StringBuilder Van_Index,			//char* Van_Index
															[In, Out] StringBuilder Amount ,			//char* Amount
															[In, Out] StringBuilder Trade_type,			//char* Trade_type
															[In, Out] StringBuilder Resp_div ,			//char* Resp_div
															[In, Out] StringBuilder Keyin,				//char* Keyin
															[In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
															[In, Out] StringBuilder Card_type ,			//char* Card_type
															[In, Out] StringBuilder Device_type,		//char* Device_type
															[In, Out] StringBuilder PinIndex,			//char* PinIndex = NULL
															[In, Out] StringBuilder Pin ,				//char* Pin = NULL
															[In, Out] StringBuilder Vt_length, 			//char* Vt_length 
															[Out] byte[] vt_data ,						//char* vt_data
															[In, Out] StringBuilder Msg1,				//char* Msg1
															[In, Out] StringBuilder Msg2
														); //char* Msg2

        /// <summary>
        /// Takes no arguments and returns an int status whose meaning the native side defines. Any
        /// state it sets up is held inside the native library, not in this class.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_Start();

        /// <summary>
        /// The filename buffer crosses as an ANSI char pointer, so a path with characters outside
        /// the system code page cannot be passed faithfully. The StringBuilder itself can be
        /// written back by the native side after the call.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_StartToFileName([In, Out] StringBuilder filename);

        /// <summary>
        /// Parameterless counterpart of the restart variant that takes a file name; it returns the
        /// native status code unchanged.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_ReStart();

        /// <summary>
        /// Restart variant that takes a file name. As with the start variant, the path crosses as
        /// an ANSI buffer, and the same StringBuilder may come back altered by the native side.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_ReStartToFileName([In, Out] StringBuilder filename);

        /// <summary>
        /// Parameterless end call that returns the native status code. The token-number variants
        /// declared after it take an int passed by value, so the caller's variable is never changed
        /// by those calls, despite their In and Out attributes.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_End();

        /// <summary>
        /// Parameterless init call returning a native status code; nothing in the managed
        /// declaration ties it to any other call.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_Init();

        /// <summary>
        /// Second parameterless init export, declared separately from the first; the two bind to
        /// different native symbols by name.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_Init2();

        /// <summary>
        /// Takes a single Certify_no buffer. Because it is a StringBuilder, the native side can
        /// fill or change it, provided the caller has set a large enough capacity beforehand.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_Check([In, Out] StringBuilder Certify_no);
        
        /// <summary>
        /// Same one-buffer shape as the check call but bound to a different export. Certify_no must
        /// be allocated with enough capacity for whatever the native side writes.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_Certify_no([In, Out] StringBuilder Certify_no);

        /// <summary>
        /// Parameterless call returning the native status code; it takes no buffers, so any result
        /// is reported only through the int.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetKeyDownload();

        //VTR_APP_StartNo, VTR_APP_StartToFileName
        //POSIF 시작 함수입니다. 기타 설명은 VTR_APP_Start와 동일합니다.
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_StartNo([In, Out] int tokenNo);
        /// <summary>
        /// Overload taking a token number before the file name. C# picks between this and the
        /// one-argument version by the argument types at the call site. The tokenNo is copied by
        /// value, so only the filename buffer can carry data back.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_StartToFileName([In, Out] int tokenNo, [In, Out] StringBuilder filename);

        //VTR_APP_ReStartNo, VTR_APP_ReStartNoToFileName
        //POSIF 재시작 함수입니다. 기타 설명은 VTR_APP_ReStart와 동일합니다.
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_ReStartNo([In, Out] int tokenNo);
        /// <summary>
        /// Restart variant with a token number and a file name. tokenNo is passed by value and
        /// never written back, while the filename buffer crosses as an ANSI char pointer that the
        /// native side may rewrite.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_ReStartNoToFileName([In, Out] int tokenNo, [In, Out] StringBuilder filename);

        //VTR_APP_EndNo
        //POSIF 종료 함수입니다. 설명은 VTR_APP_End와 동일합니다.
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_EndNo([In, Out] int tokenNo);

        //VTR_APP_TokenCatNo
        //POSIF 데이터 정리 함수입니다.
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_TokenCatNo([In, Out] int tokenNo);







        /// <summary>
        /// Base layout shared by the credit, pay-on, cash, bonus, before and key-in token calls:
        /// thirteen buffers from Term_div through Msg2 in a fixed order. Vt_length and Vt_data are
        /// both text buffers here. A length written as text has to be parsed by the caller, and
        /// Vt_data is cut at its first zero character when copied back.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetCreditToken(
															[In, Out] StringBuilder Term_div,			//char* Term_div
															[In, Out] StringBuilder Term_id,			//char* Term_id
															[In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
															[In, Out] StringBuilder Certify_no ,		//char* Certify_no
															[In, Out] StringBuilder Van_Index,			//char* Van_Index
															[In, Out] StringBuilder Amount ,			//char* Amount
															[In, Out] StringBuilder Resp_div ,			//char* Resp_div
															[In, Out] StringBuilder Keyin,				//char* Keyin
															[In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
															[In, Out] StringBuilder Vt_length, 			//char* Vt_length 
															[In, Out] StringBuilder Vt_data ,			//char* vt_data
															[In, Out] StringBuilder Msg1,				//char* Msg1
															[In, Out] StringBuilder Msg2
														); //char* Msg2

        /// <summary>
        /// Same thirteen buffers as the plain credit call with TitleCaption placed first. Every
        /// later field keeps its relative order, so callers that move between the two forms only
        /// add one leading argument.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetCreditToken_TitleCaption(
                                                                    [In, Out] StringBuilder TitleCaption,   //char* TitleCaption
                                                                    [In, Out] StringBuilder Term_div,           //char* Term_div
                                                                    [In, Out] StringBuilder Term_id,			//char* Term_id
                                                                    [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                                    [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                                    [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                                    [In, Out] StringBuilder Amount ,			//char* Amount
                                                                    [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                                    [In, Out] StringBuilder Keyin,				//char* Keyin
                                                                    [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                                    [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
                                                                    [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                                    [In, Out] StringBuilder Msg1,				//char* Msg1
                                                                    [In, Out] StringBuilder Msg2
                                                                ); //char* Msg2

        /// <summary>
        /// Cancel counterpart with exactly the plain credit layout. Because the marshaler passes
        /// each StringBuilder as a buffer sized from its capacity, each output field must be
        /// preallocated large enough before the call.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetCreditCancelToken(  [In, Out] StringBuilder Term_div,			//char* Term_div
															    [In, Out] StringBuilder Term_id,			//char* Term_id
															    [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
															    [In, Out] StringBuilder Certify_no ,		//char* Certify_no
															    [In, Out] StringBuilder Van_Index,			//char* Van_Index
															    [In, Out] StringBuilder Amount ,			//char* Amount
															    [In, Out] StringBuilder Resp_div ,			//char* Resp_div
															    [In, Out] StringBuilder Keyin,				//char* Keyin
															    [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
															    [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
															    [In, Out] StringBuilder Vt_data ,			//char* vt_data
															    [In, Out] StringBuilder Msg1,				//char* Msg1
															    [In, Out] StringBuilder Msg2
														    ); //char* Msg2

        /// <summary>
        /// TitleCaption form of the credit cancel call. It is the only credit variant that sets
        /// CharSet.Ansi explicitly, which gives the same marshaling as the default used by its
        /// neighbours.
        /// </summary>
        [DllImport("VtrRemoteDll.dll",CharSet=CharSet.Ansi)]
        public static extern int VTR_APP_GetCreditCancelToken_TitleCaption(  
                                                                [In, Out] StringBuilder TitleCaption,   //char* TitleCaption
                                                                [In, Out] StringBuilder Term_div,			//char* Term_div
															    [In, Out] StringBuilder Term_id,			//char* Term_id
															    [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
															    [In, Out] StringBuilder Certify_no ,		//char* Certify_no
															    [In, Out] StringBuilder Van_Index,			//char* Van_Index
															    [In, Out] StringBuilder Amount ,			//char* Amount
															    [In, Out] StringBuilder Resp_div ,			//char* Resp_div
															    [In, Out] StringBuilder Keyin,				//char* Keyin
															    [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
															    [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
															    [In, Out] StringBuilder Vt_data ,			//char* vt_data
															    [In, Out] StringBuilder Msg1,				//char* Msg1
															    [In, Out] StringBuilder Msg2
														    ); //char* Msg2

        /// <summary>
        /// Pay-on token call with the shared thirteen-buffer layout. Passing a StringBuilder whose
        /// capacity is smaller than what native code writes lets the native side write past the
        /// buffer the marshaler allocated.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetPayOnToken(
                                                        [In, Out] StringBuilder Term_div,   //char* Term_div
                                                        [In, Out] StringBuilder Term_id,    //char* Term_id
                                                        [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                        [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                        [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                        [In, Out] StringBuilder Amount ,			//char* Amount
                                                        [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                        [In, Out] StringBuilder Keyin,				//char* Keyin
                                                        [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                        [In, Out] StringBuilder Vt_length,          //char* Vt_length 
                                                        [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                        [In, Out] StringBuilder Msg1,				//char* Msg1
                                                        [In, Out] StringBuilder Msg2
                                                    ); //char* Msg2

        /// <summary>
        /// Pay-on token call with a leading TitleCaption. The remaining thirteen buffers match the
        /// plain pay-on call position for position.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetPayOnToken_TitleCaption(
                                                                    [In, Out] StringBuilder TitleCaption,   //char* TitleCaption
                                                                    [In, Out] StringBuilder Term_div,   //char* Term_div
                                                                    [In, Out] StringBuilder Term_id,    //char* Term_id
                                                                    [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                                    [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                                    [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                                    [In, Out] StringBuilder Amount ,			//char* Amount
                                                                    [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                                    [In, Out] StringBuilder Keyin,				//char* Keyin
                                                                    [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                                    [In, Out] StringBuilder Vt_length,          //char* Vt_length 
                                                                    [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                                    [In, Out] StringBuilder Msg1,				//char* Msg1
                                                                    [In, Out] StringBuilder Msg2
                                                                ); //char* Msg2

        /// <summary>
        /// Pay-on cancel call with the shared layout from Term_div to Msg2. Results come back only
        /// through these buffers and the int return.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetPayOnCancelToken(
                                                            [In, Out] StringBuilder Term_div,   //char* Term_div
                                                            [In, Out] StringBuilder Term_id,    //char* Term_id
                                                            [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                            [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                            [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                            [In, Out] StringBuilder Amount ,			//char* Amount
                                                            [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                            [In, Out] StringBuilder Keyin,				//char* Keyin
                                                            [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                            [In, Out] StringBuilder Vt_length,          //char* Vt_length 
                                                            [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                            [In, Out] StringBuilder Msg1,				//char* Msg1
                                                            [In, Out] StringBuilder Msg2
                                                        ); //char* Msg2

        /// <summary>
        /// TitleCaption form of the pay-on cancel call. It keeps the same leading-caption pattern,
        /// so argument lists built for the plain form need one extra first buffer.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetPayOnCancelToken_TitleCaption(
                                                                            [In, Out] StringBuilder TitleCaption,  //char* TitleCaption
                                                                            [In, Out] StringBuilder Term_div,   //char* Term_div
                                                                            [In, Out] StringBuilder Term_id,    //char* Term_id
                                                                            [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                                            [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                                            [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                                            [In, Out] StringBuilder Amount ,			//char* Amount
                                                                            [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                                            [In, Out] StringBuilder Keyin,				//char* Keyin
                                                                            [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                                            [In, Out] StringBuilder Vt_length,          //char* Vt_length 
                                                                            [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                                            [In, Out] StringBuilder Msg1,				//char* Msg1
                                                                            [In, Out] StringBuilder Msg2
                                                                        ); //char* Msg2

        /// <summary>
        /// Extends the shared credit layout with PinIndex and Pin appended after Msg2 rather than
        /// inserted earlier. The first thirteen positions therefore line up with the plain credit
        /// call. A null PinIndex or Pin crosses as a null pointer.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetUpayCreditToken(
                                                            [In, Out] StringBuilder Term_div,			//char* Term_div
                                                            [In, Out] StringBuilder Term_id,			//char* Term_id
                                                            [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                            [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                            [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                            [In, Out] StringBuilder Amount ,			//char* Amount
                                                            [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                            [In, Out] StringBuilder Keyin,				//char* Keyin
                                                            [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                            [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
                                                            [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                            [In, Out] StringBuilder Msg1,				//char* Msg1
                                                            [In, Out] StringBuilder Msg2,               //char* Msg2
                                                            [In, Out] StringBuilder PinIndex,			//char*  PinIndex	"0" : pin 은유심에저장확인 
                                                            [In, Out] StringBuilder Pin	    			//char*  Pin		
														    );
        /// <summary>
        /// TitleCaption form of the extended credit call. The leading caption is followed by the
        /// thirteen shared buffers and then PinIndex and Pin, fifteen in total before the caption.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetUpayCreditToken_TitleCaption(
                                                            [In, Out] StringBuilder TitleCaption,      //char* TitleCaption
                                                            [In, Out] StringBuilder Term_div,			//char* Term_div
                                                            [In, Out] StringBuilder Term_id,			//char* Term_id
                                                            [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                            [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                            [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                            [In, Out] StringBuilder Amount ,			//char* Amount
                                                            [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                            [In, Out] StringBuilder Keyin,				//char* Keyin
                                                            [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                            [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
                                                            [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                            [In, Out] StringBuilder Msg1,				//char* Msg1
                                                            [In, Out] StringBuilder Msg2,               //char* Msg2
                                                            [In, Out] StringBuilder PinIndex,			//char*  PinIndex	"0" : pin 은유심에저장확인 
                                                            [In, Out] StringBuilder Pin	    			//char*  Pin		
														    );

        /// <summary>
        /// Cancel form of the extended credit call. PinIndex and Pin again sit after Msg2, so the
        /// fifteen positions mirror the approval form exactly.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetUpayCreditCancelToken(
                                                           [In, Out] StringBuilder Term_div,			    //char* Term_div
                                                           [In, Out] StringBuilder Term_id,			    //char* Term_id
                                                           [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                           [In, Out] StringBuilder Certify_no ,		    //char* Certify_no
                                                           [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                           [In, Out] StringBuilder Amount ,			    //char* Amount
                                                           [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                           [In, Out] StringBuilder Keyin,				//char* Keyin
                                                           [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                           [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
                                                           [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                           [In, Out] StringBuilder Msg1,				//char* Msg1
                                                           [In, Out] StringBuilder Msg2,                //char* Msg2
                                                           [In, Out] StringBuilder PinIndex,            //char*  PinIndex	"0" : pin 은유심에저장확인 
                                                           [In, Out] StringBuilder Pin
														    );
        /// <summary>
        /// TitleCaption form of the extended cancel call, with sixteen buffers in all. Miscounting
        /// a position here shifts every later field into the wrong native parameter, with no error
        /// raised.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetUpayCreditCancelToken_TitleCaption(
                                                           [In, Out] StringBuilder TitleCaption,        //char* TitleCaption
                                                           [In, Out] StringBuilder Term_div,			    //char* Term_div
                                                           [In, Out] StringBuilder Term_id,			    //char* Term_id
                                                           [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                           [In, Out] StringBuilder Certify_no ,		    //char* Certify_no
                                                           [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                           [In, Out] StringBuilder Amount ,			    //char* Amount
                                                           [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                           [In, Out] StringBuilder Keyin,				//char* Keyin
                                                           [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                           [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
                                                           [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                           [In, Out] StringBuilder Msg1,				//char* Msg1
                                                           [In, Out] StringBuilder Msg2,                //char* Msg2
                                                           [In, Out] StringBuilder PinIndex,            //char*  PinIndex	"0" : pin 은유심에저장확인 
                                                           [In, Out] StringBuilder Pin
														    );

        /// <summary>
        /// Cash token call with the shared thirteen-buffer layout. Amount crosses as text like
        /// every other field, so any numeric formatting is left to the caller and the native side.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetCashToken([In, Out] StringBuilder Term_div,			//char* Term_div
														[In, Out] StringBuilder Term_id,			//char* Term_id
														[In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
														[In, Out] StringBuilder Certify_no ,		//char* Certify_no
														[In, Out] StringBuilder Van_Index,			//char* Van_Index
														[In, Out] StringBuilder Amount ,			//char* Amount
														[In, Out] StringBuilder Resp_div ,			//char* Resp_div
														[In, Out] StringBuilder Keyin,				//char* Keyin
														[In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
														[In, Out] StringBuilder Vt_length, 			//char* Vt_length 
														[In, Out] StringBuilder Vt_data ,			//char* vt_data
														[In, Out] StringBuilder Msg1,				//char* Msg1
														[In, Out] StringBuilder Msg2
													); //char* Msg2

        /// <summary>
        /// Cash token call with a leading TitleCaption. The other buffers keep the plain cash
        /// order.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetCashToken_TitleCaption([In, Out] StringBuilder TitleCaption,			//char* TitleCaption
                                                                    [In, Out] StringBuilder Term_div,			//char* Term_div
                                                                    [In, Out] StringBuilder Term_id,			//char* Term_id
                                                                    [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                                    [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                                    [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                                    [In, Out] StringBuilder Amount ,			//char* Amount
                                                                    [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                                    [In, Out] StringBuilder Keyin,				//char* Keyin
                                                                    [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                                    [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
                                                                    [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                                    [In, Out] StringBuilder Msg1,				//char* Msg1
                                                                    [In, Out] StringBuilder Msg2
                                                                ); //char* Msg2

        /// <summary>
        /// Cash cancel call with the shared layout. Any text a caller puts in a buffer before the
        /// call is sent in, and whatever the native side leaves there is copied back up to the
        /// first null character.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetCashCancelToken(	[In, Out] StringBuilder Term_div,			//char* Term_div
														    [In, Out] StringBuilder Term_id,			//char* Term_id
														    [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
														    [In, Out] StringBuilder Certify_no ,		//char* Certify_no
														    [In, Out] StringBuilder Van_Index,			//char* Van_Index
														    [In, Out] StringBuilder Amount ,			//char* Amount
														    [In, Out] StringBuilder Resp_div ,			//char* Resp_div
														    [In, Out] StringBuilder Keyin,				//char* Keyin
														    [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
														    [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
														    [In, Out] StringBuilder Vt_data ,			//char* vt_data
														    [In, Out] StringBuilder Msg1,				//char* Msg1
														    [In, Out] StringBuilder Msg2
													    ); //char* Msg2

        /// <summary>
        /// TitleCaption form of the cash cancel call. Its first parameter is spelled TitleCpation,
        /// but only position matters to the native side, so the spelling has no effect on
        /// marshaling.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetCashCancelToken_TitleCaption([In, Out] StringBuilder TitleCpation,			//char* TitleCpation
                                                                        [In, Out] StringBuilder Term_div,			//char* Term_div
                                                                        [In, Out] StringBuilder Term_id,			//char* Term_id
                                                                        [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                                        [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                                        [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                                        [In, Out] StringBuilder Amount ,			//char* Amount
                                                                        [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                                        [In, Out] StringBuilder Keyin,				//char* Keyin
                                                                        [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                                        [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
                                                                        [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                                        [In, Out] StringBuilder Msg1,				//char* Msg1
                                                                        [In, Out] StringBuilder Msg2
                                                                    ); //char* Msg2

        /// <summary>
        /// Bonus token call with the shared thirteen-buffer layout, bound by name to its own
        /// export.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetBonusToken(	[In, Out] StringBuilder Term_div,			//char* Term_div
														[In, Out] StringBuilder Term_id,			//char* Term_id
														[In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
														[In, Out] StringBuilder Certify_no ,		//char* Certify_no
														[In, Out] StringBuilder Van_Index,			//char* Van_Index
														[In, Out] StringBuilder Amount ,			//char* Amount
														[In, Out] StringBuilder Resp_div ,			//char* Resp_div
														[In, Out] StringBuilder Keyin,				//char* Keyin
														[In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
														[In, Out] StringBuilder Vt_length, 			//char* Vt_length 
														[In, Out] StringBuilder Vt_data ,			//char* vt_data
														[In, Out] StringBuilder Msg1,				//char* Msg1
														[In, Out] StringBuilder Msg2
													); //char* Msg2

        /// <summary>
        /// Bonus token call with a leading TitleCaption and the same thirteen buffers after it.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetBonusToken_TitleCaption(
                                                                    [In, Out] StringBuilder TitleCaption,		//char* TitleCaption
                                                                    [In, Out] StringBuilder Term_div,			//char* Term_div
                                                                    [In, Out] StringBuilder Term_id,			//char* Term_id
                                                                    [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                                    [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                                    [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                                    [In, Out] StringBuilder Amount ,			//char* Amount
                                                                    [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                                    [In, Out] StringBuilder Keyin,				//char* Keyin
                                                                    [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                                    [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
                                                                    [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                                    [In, Out] StringBuilder Msg1,				//char* Msg1
                                                                    [In, Out] StringBuilder Msg2
                                                                ); //char* Msg2

        /// <summary>
        /// Bonus cancel call with the shared layout. Each buffer's capacity, not its current
        /// length, decides how much the native side may write.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetBonusCancelToken(	[In, Out] StringBuilder Term_div,			//char* Term_div
														    [In, Out] StringBuilder Term_id,			//char* Term_id
														    [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
														    [In, Out] StringBuilder Certify_no ,		//char* Certify_no
														    [In, Out] StringBuilder Van_Index,			//char* Van_Index
														    [In, Out] StringBuilder Amount ,			//char* Amount
														    [In, Out] StringBuilder Resp_div ,			//char* Resp_div
														    [In, Out] StringBuilder Keyin,				//char* Keyin
														    [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
														    [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
														    [In, Out] StringBuilder Vt_data ,			//char* vt_data
														    [In, Out] StringBuilder Msg1,				//char* Msg1
														    [In, Out] StringBuilder Msg2
													    ); //char* Msg2

        /// <summary>
        /// TitleCaption form of the bonus cancel call, following the same one-extra-leading-buffer
        /// pattern.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetBonusCancelToken_TitleCaption([In, Out] StringBuilder TitleCaption,			//char* TitleCaption
                                                                        [In, Out] StringBuilder Term_div,			//char* Term_div
                                                                        [In, Out] StringBuilder Term_id,			//char* Term_id
                                                                        [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                                        [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                                        [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                                        [In, Out] StringBuilder Amount ,			//char* Amount
                                                                        [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                                        [In, Out] StringBuilder Keyin,				//char* Keyin
                                                                        [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                                        [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
                                                                        [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                                        [In, Out] StringBuilder Msg1,				//char* Msg1
                                                                        [In, Out] StringBuilder Msg2
                                                                    ); //char* Msg2

        /// <summary>
        /// Shared thirteen-buffer layout under its own export name. Outputs are read back from the
        /// same StringBuilder objects the caller passed in.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetBeforeToken([In, Out] StringBuilder Term_div,			//char* Term_div
													    [In, Out] StringBuilder Term_id,			//char* Term_id
													    [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
													    [In, Out] StringBuilder Certify_no ,		//char* Certify_no
													    [In, Out] StringBuilder Van_Index,			//char* Van_Index
													    [In, Out] StringBuilder Amount ,			//char* Amount
													    [In, Out] StringBuilder Resp_div ,			//char* Resp_div
													    [In, Out] StringBuilder Keyin,				//char* Keyin
													    [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
													    [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
													    [In, Out] StringBuilder Vt_data ,			//char* vt_data
													    [In, Out] StringBuilder Msg1,				//char* Msg1
													    [In, Out] StringBuilder Msg2
												    ); //char* Msg2

        /// <summary>
        /// TitleCaption form of the previous call, with the caption buffer first and the shared
        /// layout after it.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetBeforeToken_TitleCaption([In, Out] StringBuilder TitleCaption,			//char* TitleCaption
                                                                        [In, Out] StringBuilder Term_div,			//char* Term_div
                                                                        [In, Out] StringBuilder Term_id,			//char* Term_id
                                                                        [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                                        [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                                        [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                                        [In, Out] StringBuilder Amount ,			//char* Amount
                                                                        [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                                        [In, Out] StringBuilder Keyin,				//char* Keyin
                                                                        [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                                        [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
                                                                        [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                                        [In, Out] StringBuilder Msg1,				//char* Msg1
                                                                        [In, Out] StringBuilder Msg2
                                                                    ); //char* Msg2

        //Track2  E2E Keyin
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetKeyInTrack2E2E(	[In, Out] StringBuilder Term_div,			//char* Term_div
															[In, Out] StringBuilder Term_id,			//char* Term_id
															[In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
															[In, Out] StringBuilder Certify_no ,		//char* Certify_no
															[In, Out] StringBuilder Van_Index,			//char* Van_Index
															[In, Out] StringBuilder Amount ,			//char* Amount
															[In, Out] StringBuilder Resp_div ,			//char* Resp_div
															[In, Out] StringBuilder Keyin,				//char* Keyin
															[In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
															[In, Out] StringBuilder Vt_length, 			//char* Vt_length 
															[In, Out] StringBuilder Vt_data ,			//char* vt_data
															[In, Out] StringBuilder Msg1,				//char* Msg1
															[In, Out] StringBuilder Msg2
														); //char* Msg2

        /// <summary>
        /// TitleCaption form of the key-in token call. The caption is first, and the thirteen
        /// buffers follow in the shared order.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetKeyInTrack2E2E_TitleCaption( [In, Out] StringBuilder TitleCaption,	//char* TitleCaption
                                                                          [In, Out] StringBuilder Term_div,			//char* Term_div
                                                                          [In, Out] StringBuilder Term_id,			//char* Term_id
                                                                          [In, Out] StringBuilder Trade_serial_no ,	//char* Trade_serial_no
                                                                          [In, Out] StringBuilder Certify_no ,		//char* Certify_no
                                                                          [In, Out] StringBuilder Van_Index,			//char* Van_Index
                                                                          [In, Out] StringBuilder Amount ,			//char* Amount
                                                                          [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                                          [In, Out] StringBuilder Keyin,				//char* Keyin
                                                                          [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                                          [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
                                                                          [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                                          [In, Out] StringBuilder Msg1,				//char* Msg1
                                                                          [In, Out] StringBuilder Msg2
                                                                      ); //char* Msg2

        /// <summary>
        /// Drops the Term_div through Van_Index fields and starts at Amount. After Msg2 it appends
        /// four card-type buffers and title, btn1 and btn2. Fifteen buffers in all are matched by
        /// position, so this call's argument list cannot be reused from the token calls.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetCardCheck(	[In, Out] StringBuilder Amount ,			//char* Amount
														[In, Out] StringBuilder Resp_div ,			//char* Resp_div
														[In, Out] StringBuilder Keyin,				//char* Keyin
														[In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
														[In, Out] StringBuilder Vt_length, 			//char* Vt_length 
														[In, Out] StringBuilder Vt_data ,			//char* vt_data
														[In, Out] StringBuilder Msg1,				//char* Msg1
														[In, Out] StringBuilder Msg2,
														[In, Out] StringBuilder CreditCard_div,		//char* CreditCard_div
														[In, Out] StringBuilder CheckCard_div,		//char* CheckCard_div
														[In, Out] StringBuilder DebitCard_div,		//char* DebitCard_div
														[In, Out] StringBuilder CashIcCard_div,		//char* CashIcCard_div
														[In, Out] StringBuilder title,				//char* title
														[In, Out] StringBuilder btn1,				//char* btn1
														[In, Out] StringBuilder btn2
													); //char* btn2

        /// <summary>
        /// Same fifteen buffers as the card check with TitleCaption added first, for sixteen in
        /// total.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetCardCheck_TitleCaption([In, Out] StringBuilder TitleCaption,	//char* TitleCaption
                                                                    [In, Out] StringBuilder Amount ,			//char* Amount
                                                                    [In, Out] StringBuilder Resp_div ,			//char* Resp_div
                                                                    [In, Out] StringBuilder Keyin,				//char* Keyin
                                                                    [In, Out] StringBuilder Fallback_div ,		//char* Fallback_div
                                                                    [In, Out] StringBuilder Vt_length, 			//char* Vt_length 
                                                                    [In, Out] StringBuilder Vt_data ,			//char* vt_data
                                                                    [In, Out] StringBuilder Msg1,				//char* Msg1
                                                                    [In, Out] StringBuilder Msg2,
                                                                    [In, Out] StringBuilder CreditCard_div,		//char* CreditCard_div
                                                                    [In, Out] StringBuilder CheckCard_div,		//char* CheckCard_div
                                                                    [In, Out] StringBuilder DebitCard_div,		//char* DebitCard_div
                                                                    [In, Out] StringBuilder CashIcCard_div,		//char* CashIcCard_div
                                                                    [In, Out] StringBuilder title,				//char* title
                                                                    [In, Out] StringBuilder btn1,				//char* btn1
                                                                    [In, Out] StringBuilder btn2
                                                                ); //char* btn2

        /// <summary>
        /// Three text buffers, title, btn1 and btn2, exchanged as ANSI strings. The int return is
        /// the only other result.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_GetChoiceButton2([In, Out] StringBuilder title,	//char* title
														[In, Out] StringBuilder btn1,		//char* btn1
														[In, Out] StringBuilder btn2
													); //char* btn2

        /// <summary>
        /// Takes secend_data plus Msg1 and Msg2. Since secend_data is a StringBuilder, any binary
        /// content is truncated at its first zero byte when copied back.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int VTR_APP_Get2ndGenerate([In, Out] StringBuilder secend_data, //char* secend_data
														[In, Out] StringBuilder Msg1,		//char* Msg1
														[In, Out] StringBuilder Msg2
													); //char* Msg2

        /// <summary>
        /// Seven buffers exchanged with the native side. Which ones are read and which are written
        /// is not shown by the declaration, so each needs enough capacity for any output.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int ApprovalServerSec([In, Out] StringBuilder sbuffer,
														[In, Out] StringBuilder perbuffer,
														[In, Out] StringBuilder emvbuffer,
														[In, Out] StringBuilder subbuffer,
														[In, Out] StringBuilder signbuffer,
														[In, Out] StringBuilder resbuffer,
														[In, Out] StringBuilder rbuffer
													);


        /// <summary>
        /// Same seven-buffer signature as the previous call but bound to a separate export.
        /// Swapping one for the other compiles without error because the managed shapes match.
        /// </summary>
        [DllImport("VtrRemoteDll.dll")]
        public static extern int ApprovalServerSecDivision( [In, Out] StringBuilder sbuffer,
                                                            [In, Out] StringBuilder perbuffer,
                                                            [In, Out] StringBuilder emvbuffer,
                                                            [In, Out] StringBuilder subbuffer,
                                                            [In, Out] StringBuilder signbuffer,
                                                            [In, Out] StringBuilder resbuffer,
                                                            [In, Out] StringBuilder rbuffer
                                                            );

        /// <summary>
        /// Returns sign data into two text buffers. Because hanuriit_signdata is a StringBuilder, a
        /// binary result would stop at its first zero byte on the way back.
        /// </summary>
        [DllImport("VtrRemoteDll.dll", CharSet = CharSet.Ansi)]
        public static extern int GetSignData(	[In, Out] StringBuilder Msg1,
													[In, Out] StringBuilder Msg2,
													[In, Out] StringBuilder org_signdata,
                                                    [In, Out] StringBuilder hanuriit_signdata
												);


        /// <summary>
        /// Binds to the same native export as GetSignData through EntryPoint, but takes the last
        /// argument as a ref byte. The caller passes the first element of a byte array, so raw
        /// bytes, including zeros, land in that array unchanged. No length is passed, so the array
        /// must already hold whatever the native side writes.
        /// </summary>
        [DllImport("VtrRemoteDll.dll", EntryPoint = "GetSignData", CharSet = CharSet.Ansi)]
        public static extern int GetSignData2([In, Out] StringBuilder Msg1,
										   [In, Out] StringBuilder Msg2,
										   [In, Out] StringBuilder org_signdata,
                                           ref byte hanuriit_signdata
                                        );

        /// <summary>
        /// Single ANSI buffer that the native side fills; its capacity must be set before the call.
        /// </summary>
        [DllImport("VtrRemoteDll.dll", CharSet = CharSet.Ansi)]
        public static extern int GetPinData([In, Out] StringBuilder pin_data);

        /// <summary>
        /// Same one-buffer shape as GetPinData but bound to a different export name.
        /// </summary>
        [DllImport("VtrRemoteDll.dll", CharSet = CharSet.Ansi)]
        public static extern int GetPwdPinData([In, Out] StringBuilder pin_data);

        /// <summary>
        /// Five ANSI buffers: two message buffers, cardNo, Pin and pin_index. Which are inputs and
        /// which outputs is decided by the native side, so each is passed with room for a result.
        /// </summary>
        [DllImport("VtrRemoteDll.dll", CharSet = CharSet.Ansi)]
        public static extern int GetPinDataEncrypt( [In, Out] StringBuilder Msg1,
                                                    [In, Out] StringBuilder Msg2,
                                                    [In, Out] StringBuilder cardNo,
                                                    [In, Out] StringBuilder Pin,
                                                    [In, Out] StringBuilder pin_index );



        /// <summary>
        /// Adds a randomNo buffer between cardNo and Pin compared with the plain encrypt call.
        /// Callers switching between the two must insert that argument at the fourth position.
        /// </summary>
        [DllImport("VtrRemoteDll.dll", CharSet = CharSet.Ansi)]
        public static extern int GetPinDataEncryptRandomNo(	[In, Out] StringBuilder Msg1,
                                                            [In, Out] StringBuilder Msg2,
												            [In, Out] StringBuilder cardNo,	//char* CardNo
                                                            [In, Out] StringBuilder randomNo,
                                                            [In, Out] StringBuilder Pin,	//char* pinblok
												            [In, Out] StringBuilder pin_index //char* pinindex
											            );



        /// <summary>
        /// Six ANSI buffers beginning with Amount and TranType. As with the other calls, capacity
        /// has to be allocated before the call for any field the native side fills.
        /// </summary>
        [DllImport("VtrRemoteDll.dll", CharSet = CharSet.Ansi)]
        public static extern int GetIcData(	[In, Out] StringBuilder Amount,
                                            [In, Out] StringBuilder TranType,
									        [In, Out] StringBuilder CSN,
									        [In, Out] StringBuilder IssueCode,
									        [In, Out] StringBuilder DecInfo,
									        [In, Out] StringBuilder Tr3
								        );

        /// <summary>
        /// Five text buffers, three messages and two button labels, exchanged as ANSI strings.
        /// </summary>
        [DllImport("VtrRemoteDll.dll", CharSet = CharSet.Ansi)]
        public static extern int GetDccData([In, Out] StringBuilder Msg1,
                                                [In, Out] StringBuilder Msg2,
                                                [In, Out] StringBuilder msg3,
                                                [In, Out] StringBuilder btn1,
                                                [In, Out] StringBuilder btn2
                                            );

        /// <summary>
        /// Passes a sound number by value. The In and Out attributes have no effect on an int
        /// passed by value, so the argument is never written back.
        /// </summary>
        [DllImport("VtrRemoteDll.dll", CharSet = CharSet.Ansi)]
        public static extern int VTR_APP_PlaySound([In, Out] int sound_no);

        /// <summary>
        /// Takes vt_data and three more buffers. All four are StringBuilder objects, so every
        /// result the native side leaves in them is read as text up to its first null character.
        /// </summary>
        [DllImport("VtrRemoteDll.dll", CharSet = CharSet.Ansi)]
        public static extern int VTR_APP_TokenDataConvert([In, Out] StringBuilder vt_data, [In, Out] StringBuilder track2_data, [In, Out] StringBuilder per_data, [In, Out] StringBuilder emv_data);





        /// <summary>
        /// Explicit StdCall and Ansi binding to the signature library. The work key and file path
        /// cross as ANSI buffers and the key index as a single byte value. EncSignData and HashData
        /// are each the address of one byte, so callers pass the first element of an array. The
        /// native side is never told either array's length, so both must be allocated beforehand.
        /// </summary>
        [DllImport("SMTSignEncDec.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, EntryPoint = "SMT_Sign_Encrypt")]
        public static extern int SMT_Sign_Encrypt(	[In, Out] System.Text.StringBuilder ucpWorkKey,         //unsigned char* 128 size 16 byte real wk                                                                                                                                                   
                                                    [In] byte ucpKeyIdex,                                   //unsigned char key index ufe client is j3 or-wk : 5, j3 sub-wk 10, KeyPad-wk : 15
                                                    [In, Out] System.Text.StringBuilder szfilepath,         // 전자서명 파일이름
                                                    ref byte EncSignData,                                   //Output 전자서명원본버퍼
                                                    ref byte HashData                                       //Output sha256 hash data, 32 Byte 
												);





        /// <summary>
        /// Takes a byte value and three buffers, each passed as the address of a single byte, so no
        /// lengths cross the boundary. Any path or key supplied as bytes carries no terminator
        /// unless the caller's array includes one, and every array must be as long as what the
        /// native side reads or writes.
        /// </summary>
        [DllImport("SMTSignEncDec.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, EntryPoint = "SMT_SignDECData2")]
        public static extern int SMT_SignDECData2(byte param0, ref byte temp_wkey, ref byte sign_data, ref byte strBMPPath);
    }
}
